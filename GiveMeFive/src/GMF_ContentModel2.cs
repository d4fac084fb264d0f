using System;
using System.Collections.Generic;

namespace GiveMeFive
{
    /// <summary>
    /// 內容資料2
    /// </summary>
    public class GMF_ContentModel2
    {
        public GMF_ContentModel2()
        {
            descriptions = new List<GMF_Content_DescriptionModels>();
            extends = new List<GMF_Content_ExtendModels>();
        }

        /// <summary>
        /// 編號
        /// </summary>
        public int content_id { get; set; }

        /// <summary>
        /// 上層content_id
        /// </summary>
        public int parent_id { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int sort_order { get; set; }

        /// <summary>
        /// 種類
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public List<GMF_Content_DescriptionModels> descriptions { get; set; }

        /// <summary>
        /// 延伸
        /// </summary>
        public List<GMF_Content_ExtendModels> extends { get; set; }

        /// <summary>
        /// 狀態
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 建立時間
        /// </summary>
        public DateTime create_time { get; set; }

        public string UserAccount { get; set; }

        public int count_like { get; set; }
    }

    /// <summary>
    /// 內容描述(多語系)
    /// </summary>
    public class GMF_Content_DescriptionModels
    {
        public GMF_Content_DescriptionModels()
        {
        }

        /// <summary>
        /// 編號
        /// </summary>
        public int content_id { get; set; }

        /// <summary>
        /// 語系
        /// </summary>
        public string lang { get; set; }

        /// <summary>
        /// 內文
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 狀態
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 建立時間
        /// </summary>
        public DateTime create_time { get; set; }

        public string UserAccount { get; set; }
    }

    /// <summary>
    /// 延伸內容
    /// </summary>
    public class GMF_Content_ExtendModels
    {
        public GMF_Content_ExtendModels()
        {
        }

        /// <summary>
        /// 編號
        /// </summary>
        public int content_id { get; set; }

        /// <summary>
        /// 種類
        /// </summary>
        public string type { get; set; }

        /// <summary>
        ///  設定值
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// 狀態
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 建立時間
        /// </summary>
        public DateTime create_time { get; set; }

        public string UserAccount { get; set; }
    }
}
