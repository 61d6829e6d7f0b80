/*
 * Declares an empty public class named Service with no members.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
namespace evdevan.lib.hcp
{
    public class Service
    {
        
    }
}
