using System;
using System.Collections.Generic;

namespace GiveMeFive
{
    /// <summary>
    /// 內含回覆內容資料(觀看全部回覆功能使用)
    /// </summary>
    public class GMF_ContentModelsWithChilds2
    {
        /// <summary>
        /// 基本初始
        /// </summary>
        public GMF_ContentModelsWithChilds2()
        {
            childs = new List<GMF_ContentModelsWithChilds2>();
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

        /// <summary>
        /// 回覆留言內容
        /// </summary>
        public List<GMF_ContentModelsWithChilds2> childs { get; set; }
    }
}
