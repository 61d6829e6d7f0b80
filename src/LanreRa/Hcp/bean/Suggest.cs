namespace LanreRa.Hcp.bean
{
    /// <summary>
    /// Holds one submitted suggestion and its reply. The field names stay lower-case, presumably so
    /// they match the data keys used when this type is converted to and from JSON; renaming one
    /// would change that mapping.
    /// </summary>
    public class Suggest
    {
        /// <summary>
        /// ID primary key AI
        /// </summary>		
        private string _id;
        /// <summary>
        ///  用户code
        /// </summary>		
        private string _usercode;
        /// <summary>
        /// 提交内容
        /// </summary>		
        private string _context;
        /// <summary>
        /// 标记
        /// </summary>		
        private string _flag;
        /// <summary>
        /// 回复
        /// </summary>		
        private SuggestBack _suggestback;

        /// <summary>
        /// ID primary key AI
        /// </summary>
        public string id
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        ///  用户code
        /// </summary>
        public string usercode
        {
            set { _usercode = value; }
            get { return _usercode; }
        }
        /// <summary>
        /// 提交内容
        /// </summary>
        public string context
        {
            set { _context = value; }
            get { return _context; }
        }
        /// <summary>
        /// 标记
        /// </summary>
        public string flag
        {
            set { _flag = value; }
            get { return _flag; }
        }
        /// <summary>
        /// 回复
        /// </summary>
        public SuggestBack suggestback
        {
            set { _suggestback = value; }
            get { return _suggestback; }
        }


    }
}
