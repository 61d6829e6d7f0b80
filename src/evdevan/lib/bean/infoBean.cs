/*
 * Holds a single string property, named info like the class.
 */
namespace evdevan.lib.bean
{
    public class infoBean{

        public string info
        {
            get;
            set;
        }
    }
}
