/*
 * Plain holder of six string properties; nothing is parsed or checked, so every value stays as raw
 * text.
 */
namespace evdevan.lib.bean
{ public   class hcpBean
   {
       public string trainnumber { get; set; }
       public string type { get; set; }
       public string sande { get; set; }
       public string setime { get; set; }
       public string rumtime { get; set; }
       public string pric { get; set; }
   }
}
