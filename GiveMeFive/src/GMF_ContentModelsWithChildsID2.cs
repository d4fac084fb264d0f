/*
 * Extends GMF_ContentModel2 with childs_id, a list of int ids that the empty constructor leaves
 * null.
 */
using System.Collections.Generic;

namespace GiveMeFive
{
    /// <summary>
    /// 內含上次回覆留言列表的內容資料2
    /// </summary>
    public class GMF_ContentModelsWithChildsID2 : GMF_ContentModel2
    {
        public GMF_ContentModelsWithChildsID2()
        {
        }

        /// <summary>
        /// 內含上次回覆留言列表
        /// </summary>
        public List<int> childs_id { get; set; }
    }
}
