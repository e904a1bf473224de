/*
 * Plain data classes whose property names match the JSON keys of the marketplace replies, so the
 * JSON mappers can fill them by name. Root wraps Result, which carries an array of Category.
 * CheckProResult wraps ResultCPro, whose entries tell whether an existing offer can be edited.
 */
namespace nest.admin.pages
{
     public class Category
    {
        public bool supportMixWholesale
        {
            get;
            set;
        }

        public int tradeType
        {
            get;
            set;
        }

        public bool applySpu
        {
            get;
            set;
        }

        public int catsId
        {
            get;
            set;
        }

        public string catsName
        {
            get;
            set;
        }

        public bool supportSKUPrice
        {
            get;
            set;
        }

        public bool supportOnlineTrade
        {
            get;
            set;
        }

        public bool batchPost
        {
            get;
            set;
        }

        /// <summary>
        /// Neither the database load nor the database insert in AliXmlEntity reads or writes this
        /// property.
        /// </summary>
        public Category[] childrenCats
        {
            get;
            set;
        }

        public bool spuPriceExt
        {
            get;
            set;
        }

        public bool leaf
        {
            get;
            set;
        }

        /// <summary>
        /// In the cached category list, an array of length 1 marks a category as a direct child of
        /// that single parent.
        /// </summary>
        public ParentCats[] parentCats
        {
            get;
            set;
        }

        public bool applyRealPrice
        {
            get;
            set;
        }

        public string catsDescription
        {
            get;
            set;
        }
    }

    public class ParentCats
    {
        public int order
        {
            get;
            set;
        }

        public int parentCatsId
        {
            get;
            set;
        }
    }

    public class Result
    {
        public int total
        {
            get;
            set;
        }

        public Category[] toReturn
        {
            get;
            set;
        }

        public bool success
        {
            get;
            set;
        }
    }

    public class Root
    {
        public Result result
        {
            get;
            set;
        }
    }

    public class CheckProResult
    {
        /// <summary>
        /// When the check fails, message and code carry the error details; only result is read by
        /// SyncData.
        /// </summary>
        public string[] message { get; set; }
        public ResultCPro result { get; set; }
        public string[] code { get; set; }
    }
    public class ResultCPro
    {
        public int total { get; set; }
        public ToReturnCPro[] toReturn { get; set; }
        public bool success { get; set; }
    }

    public class ToReturnCPro
    {
        /// <summary>
        /// SyncData switches to an edit with the stored offer id only when this is true; otherwise
        /// it creates a new offer.
        /// </summary>
        public bool isEditable { get; set; }
        public long offerId { get; set; }
        public string message { get; set; }
    }


}
