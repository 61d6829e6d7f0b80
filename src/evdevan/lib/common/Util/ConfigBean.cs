/*
 * Holds the application settings that LoadSource.loadConfigxml fills in from the li elements of
 * the configuration XML.
 */
namespace evdevan.lib.common.Util
{
    public class ConfigBean{
     public string appid
	  {
	   get;
	   set;
	  }
	public string channel
	  {
	   get;
	   set;
	  }
	  public string appname
	  {
	   get;
	   set;
	  }
	  public string sdkv
	  {
	   get;
	   set;
	  }
	  public string url
	  {
	   get;
	   set;
	  }
	  public bool log
	  {
	   get;
	   set;
	  }
	  
     }
}
