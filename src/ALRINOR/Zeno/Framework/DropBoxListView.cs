/*
 * A list activity that sets a fixed transfer title after base setup and supplies its own caption
 * for the folder-choosing menu item.
 */
using Android.App;
using Android.OS;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.BindingContext;

namespace ALRINOR.Zeno.Framework
{
    [Activity(Icon = "@drawable/add_data")]
    public class DropBoxListView : DataListViewBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Assigned after base.OnCreate, so it replaces the title the base class set up.
            Title = ALRINOR.Zeno.AppCore.Strings.TransferDropBox;
        }

        protected override string SelectFolderText
        {
            get 
            {
                return Strings.DropBoxFolderChooseText;
            }
        }
        
    }
}
