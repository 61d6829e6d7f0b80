/*
 * Holds device details as strings, filled by Ph7Util.GetDeivceInfo: manufacturer, name, firmware
 * and hardware versions, total memory, and the Base64 device ID.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace evdevan.lib.common.mobile
{
    public class PH7bean
    {

        public String DeviceManufacturer { get; set; }
        public String DeviceName { get; set; }

        public string deviceid { get; set; }

        public String DeviceFirmwareVersion { get; set; }

        public String DeviceHardwareVersion { get; set; }

        public String DeviceTotalMemory { get; set; }
    }
}
