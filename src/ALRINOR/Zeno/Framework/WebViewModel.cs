/*
 * Bindable page title and URL for a web view, filled by Init.
 */
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.IoC;

namespace ALRINOR.Zeno.Framework
{
    public class WebViewModel : MvxViewModel
    {
        private String m_url;

        private String m_Title;
        
        public String Url
        {
            get { return m_url; }
            // Every set notifies, even for an unchanged or null URL.
            set { m_url = value;
                RaisePropertyChanged(() => Url);
            }
        }
        
        public String Title
        {
            get { return m_Title; }
            set { m_Title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// 初始化画面内容
        /// </summary>
        /// <param name="title"></param>
        /// <param name="url"></param>
        public void Init(String title, String url)
        {
            // MvvmCross passes navigation parameters to Init by matching the names title and url.
            // Url is set before Title, so observers see the new address first.
            Url = url;
            Title = title;
        }
    }
}
