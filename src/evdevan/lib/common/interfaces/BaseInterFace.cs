/*
 * Defines a callback contract: implementers receive either a ResponseBean or a string array, each
 * paired with an integer flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using evdevan.lib.common.mobile;

namespace evdevan.lib.common.interfaces
{
    public interface BaseInterFace
    {
        void CallBackResult(ResponseBean resBean, int flag);
        void MenueCallBack(String[] str, int flag);
    }
}
