namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// 画面遷移の導線
    /// </summary>
    public enum PageNavigationType
    {
        /// <summary>
        /// 前の画面に戻る方法
        /// </summary>
        Previous,

        /// <summary>
        /// 次の画面に移る方法
        /// </summary>
        Next,

        /// <summary>
        /// 画面から出て行く方法
        /// </summary>
        Cancel,

        /// <summary>
        /// 最後の画面を終える方法
        /// </summary>
        Finish = Next
    }
}
