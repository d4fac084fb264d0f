using System;

namespace GiveMeFive
{
    /// <summary>
    /// 內容資料
    /// </summary>
    public class GMF_ContentModel
    {
        /// <summary>
        /// 編號
        /// </summary>
        public int content_id { get; set; }

        /// <summary>
        /// 種類
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 內容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 內容說明
        /// </summary>
        public string explain { get; set; }

        /// <summary>
        /// 狀態
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 按讚數
        /// </summary>
        public int count_like { get; set; }

        /// <summary>
        /// 建立時間
        /// </summary>
        public DateTime create_time { get; set; }
        
        /// <summary>
        /// 上層content_id
        /// </summary>
        public int parent_id { get; set; }
    }
}
