/*
 * Dialog view model that wraps another view model as its Content. InitFromBundle loads the content
 * from a "ContentType" type name in the bundle and reads an optional "showCancel" flag. On Ok, the
 * content may refuse to close through ICloseQuery. Otherwise, and always on Cancel, a
 * DialogMessage carrying the content is published on the messenger before the base class raises
 * its close hint.
 */
using System;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace ALRINOR.Zeno.Framework
{
    public class CompositeDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Starts true, so dialogs opened without a "showCancel" entry offer Cancel.
        /// </summary>
        private bool m_ShowCancel = true;

        /// <summary>
        /// Composition.Content属性
        /// </summary>
        public object Content
        {
            get;
            set;
        }

        /// <summary>
        /// Composition.ShowCancel属性
        /// </summary>
        public bool ShowCancel { get { return m_ShowCancel; } }

        public CompositeDialogViewModel()
        {
        }

        /// <summary>
        /// 默认初始化参数
        /// </summary>
        /// <param name="title"></param>
        public void Init(string title)
        {
            Title = title;
        }

        /// <summary>
        /// 重载调用参数初始化
        /// </summary>
        /// <param name="parameters"></param>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);

            try
            {
                if (parameters.Data.ContainsKey("ContentType"))
                {
                    // Type.GetType returns null for a name it cannot resolve;
                    // IsAssignableFrom(null) is then false, and Content stays null.
                    Type contentModelType = Type.GetType((String)parameters.Data["ContentType"]);

                    //初始化ContentVM
                    if (typeof(MvxViewModel).IsAssignableFrom(contentModelType))
                    {
                        // The content gets the same bundle, so its own parameters travel alongside
                        // ContentType.
                        Content = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(
                            new MvxViewModelRequest(contentModelType, parameters, null,
                                MvxRequestedBy.Unknown), null);
                    }
                }

                //初始化ShowCancel属性
                if (parameters.Data.ContainsKey("showCancel"))
                {
                    // A value that does not parse, e.g. "yes", makes TryParse write false rather
                    // than keep the default true.
                    Boolean.TryParse(parameters.Data["showCancel"].ToString(), out m_ShowCancel);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        // 若是Composition的处理结果为Ok，则输出Compostition的值；
        // 若是Composition的处理结果为Cancel，则不进行后续的校验操作、输出Exception-Composition的值；
        /// <summary>
        /// 准备Editor的输出
        /// </summary>
        protected override void OnOk()
        {
            // 校验Content部分的输出
            ICloseQuery content = Content as ICloseQuery;
            // A refusal returns before publishing and closing, so the dialog stays open and no
            // message goes out.
            if ((content != null) && (!content.CanCloseOnOk()))
            {
                return;
            }

            Messenger.Publish<DialogMessage>(new DialogMessage(this, true, Content));
            base.OnOk();
        }

        /// <summary>
        /// 准备Editor的Exceptoin输出
        /// </summary>
        protected override void OnCancel()
        {
            Messenger.Publish<DialogMessage>(new DialogMessage(this, false, Content));
            base.OnCancel();
        }
    }
}
