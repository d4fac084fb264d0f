using System;

namespace GiveMeFive
{
    /// <summary>
    /// 主題分類
    /// </summary>
    public class GMF_GroupModel
    {
        /// <summary>
        /// 編號
        /// </summary>
        public int group_id { get; set; }

        /// <summary>
        /// 種類
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 名稱
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 狀態
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 建立時間
        /// </summary>
        public DateTime create_time { get; set; }

        /// <summary>
        /// 顯示時間
        /// </summary>
        public DateTime show_time { get; set; }

        /// <summary>
        /// 結束時間
        /// </summary>
        public DateTime end_time { get; set; }
    }
}
