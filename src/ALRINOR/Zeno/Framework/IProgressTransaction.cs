using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// 底层任务的进度数据操作接口
    /// </summary>
    public interface IProgressTransaction
    {
        /// <summary>
        /// 数据来源的名称.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// 来自数据源的附加信息.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// 当前执行百分比信息.
        /// </summary>
        float Progress { get; }

        /// <summary>
        /// 子任务的进度信息.
        /// </summary>
        IEnumerable<IProgressTransaction> SubTransactions { get; }

        /// <summary>
        /// 是否需要放弃此次进度.
        /// </summary>
        bool IsCancellationRequested { get; }

        /// <summary>
        /// Fired when the progress value changes.
        /// </summary>
        event ProgressTransactionEvents.OnProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Indicates the progress from 0.0f to 1.0f.
        /// </summary>
        /// <param name="progress">Float in range [0.0f; 1.0f].</param>
        void Report(float progress);

        /// <summary>
        /// Add childish task.
        /// </summary>
        /// <param name="transaction"></param>
        void Add(IProgressTransaction transaction);

        /// <summary>
        /// 结束操作进度.
        /// </summary>
        void Cancel();

        /// <summary>
        /// 检查是否需要FinishedOrCanceled，如果需要则抛出异常.
        /// </summary>
        void ThrowIfCancellationRequested();
    }
}
