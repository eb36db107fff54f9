/*
 * Shows an editable list of attribute controls, one per field view model, and lets image
 * attributes be filled from the camera or the gallery, opened in a viewer, or deleted. OnCreate
 * inflates one MvxFrameControl per field and keeps appending controls when fields are added to the
 * collection; other collection changes leave the list as it is. OnResume wires each image
 * attribute's TakePicture command to a chooser intent, and GetPictureIntent stores the target path
 * and name in fields that OnActivityResult reads later, so a result only makes sense after a
 * picture request from this activity. A long press on an image starts an action mode whose menu
 * item deletes that image, and a plain tap ends that mode or views or takes the picture.
 */
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;
using log4net;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Activity(Icon = "@drawable/settings")]
    public class EditAttributesView : MvxAddableListActivityEx
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Root view inflated with bindings in OnCreate and then set as the content view.
        /// </summary>
        private View m_view;
        /// <summary>
        /// Started by a long press on an image and finished either by tapping the same image again
        /// or by the delete action.
        /// </summary>
        private ActionMode m_actionMode;
        /// <summary>
        /// Created once in OnCreate, with its handlers attached there, and reused by every long
        /// press.
        /// </summary>
        private ActionModeCallback m_actionModeCallback;

        /// <summary>
        /// Set by GetPictureIntent before the chooser opens and read back in OnActivityResult; only
        /// the most recent request is kept.
        /// </summary>
        private string m_imageName;
        /// <summary>
        /// Absolute path that the camera writes to and that a gallery pick is copied onto, so both
        /// sources end with the image at the same file.
        /// </summary>
        private string m_imagePath;
        /// <summary>
        /// Image view that was long-pressed; OnImagePress compares against it by reference, and the
        /// delete handler finds its view model through it.
        /// </summary>
        private View m_selectedItem;

        /// <summary>
        /// Null when the bound view model is not an EditAttributesViewModel, which is why OnCreate,
        /// OnResume and RecyclePreviewImages check it first.
        /// </summary>
        private EditAttributesViewModel ViewModel => base.ViewModel as EditAttributesViewModel;

        /// <summary>
        /// Image attribute whose TakePicture command ran last; OnActivityResult hands it the new
        /// image name.
        /// </summary>
        private ImageAttributeViewModel m_activeImageViewModel { get; set; }

        /// <summary>
        /// Completes a picture request made through TakePicture, whichever source the user chose in
        /// the chooser.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);

                // Request code 0 is the one TakePicture uses; a cancelled or other result leaves
                // the view model untouched.
                if ((requestCode == 0) && (resultCode == Result.Ok))
                {
                    bool isCameraIntent = false;

                    if (data == null)
                    {
                        // A null result is treated as a camera capture: the camera has already
                        // written to m_imagePath through ExtraOutput, and the media-scanner
                        // broadcast makes the new file known to the media store.
                        isCameraIntent = true;

                        // For some reason, when using the camera, some phones don't return the data...
                        Android.Net.Uri path = Android.Net.Uri.FromFile(new Java.IO.File(m_imagePath));
                        Intent scanIntent = new Intent(Intent.ActionMediaScannerScanFile, path);
                        SendBroadcast(scanIntent);
                    }
                    else
                    {
                        // A result whose action is ActionImageCapture also counts as a camera
                        // capture; any other action, or none, is handled as a gallery pick.
                        isCameraIntent = data.Action?.Equals(MediaStore.ActionImageCapture) ?? false;
                    }

                    if (!isCameraIntent)
                    {
                        // Gallery pick: the content URI is queried, the first row's Data column
                        // gives the file path, and that file is copied over m_imagePath with
                        // overwrite on.
                        Android.Net.Uri selectedImage = Android.Net.Uri.Parse(data.DataString);
                        ICursor cursor = ContentResolver.Query(selectedImage, null, null, null, null);

                        // With an empty cursor nothing is copied, but the image name below is
                        // still assigned.
                        if (cursor.MoveToFirst())
                        {
                            string selectedImagePath = cursor.GetString(cursor.GetColumnIndex(MediaStore.Images.Media.InterfaceConsts.Data));

                            System.IO.File.Copy(selectedImagePath, m_imagePath, true);
                        }
                    }

                    // Assigning ImageName also fires the handler added by AddImageRecycleListener
                    // for this attribute.
                    m_activeImageViewModel.ImageName = m_imageName;
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                Title = Strings.EditAttributes;

                ShowUpNavigation = false;

                // Inflating through the binding context attaches the layout's bindings to this
                // activity's view model.
                m_view = (this.BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.ViewEditAttributes, null);
                LinearLayout list = m_view.FindViewById<LinearLayout>(Resource.Id.ListContainer);
                // The adapter is only used to pick a template id for each field in
                // GetAttributeControl.
                var adapter = new FeatureEditAttributesListAdapter(this, (MvxAndroidBindingContext)this.BindingContext);

                if (ViewModel != null)
                {
                    // Controls are added in collection order; AddImageRecycleListener does nothing
                    // for fields that are not image attributes.
                    foreach (AttributeViewModel atributeViewModel in ViewModel.FieldsViewModels)
                    {
                        MvxFrameControl imageView = GetAttributeControl(adapter, atributeViewModel);
                        list.AddView(imageView);

                        AddImageRecycleListener(atributeViewModel, imageView);
                    }
                    ViewModel.FieldsViewModels.CollectionChanged += (sender, args) =>
                        {
                            try
                            {
                                // Only Add is handled, and new controls always go to the end of
                                // the list whatever the index in the collection; Remove, Replace
                                // and Reset leave existing controls in place.
                                switch (args.Action)
                                {
                                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                                        foreach (object item in args.NewItems)
                                        {
                                            MvxFrameControl imageView = GetAttributeControl(adapter, item);
                                            list.AddView(imageView);
                                            // For a field that is not an image attribute the cast
                                            // gives null, and AddImageRecycleListener then adds no
                                            // handler.
                                            AddImageRecycleListener(item as ImageAttributeViewModel, imageView);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch (Exception e)
                            {
                                log.Error(e);
                            }
                        };
                }

                SetContentView(m_view);

                // Created after the content view is set but before any long press can reach
                // OnImageLongPress, which passes it to StartActionMode.
                m_actionModeCallback = new ActionModeCallback();

                m_actionModeCallback.OnActionItemClickedEvent += m_actionModeCallback_OnActionItemClickedEvent;
                m_actionModeCallback.OnCreateActionModeEvent += m_actionModeCallback_OnCreateActionModeEvent;
                m_actionModeCallback.OnDestroyActionModeEvent += m_actionModeCallback_OnDestroyActionModeEvent;
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Subscribes to ImageName changes of an image attribute; when the bitmap currently shown
        /// in the control's attributeImage view is not yet recycled, a full garbage collection is
        /// forced. Other models get no handler, and the subscription is kept for the model's
        /// lifetime.
        /// </summary>
        private void AddImageRecycleListener(AttributeViewModel model, View imageView)
        {
            if (model is ImageAttributeViewModel)
            {
                ((ImageAttributeViewModel)model).PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "ImageName")
                    {
                        try
                        {
                            // When the image view holds no drawable or not a BitmapDrawable, the
                            // cast gives null and the exception from the next line is logged.
                            BitmapDrawable drawable = imageView.FindViewById<ImageView>(Resource.Id.attributeImage).Drawable as BitmapDrawable;
                            if (!drawable.Bitmap.IsRecycled)
                            {
                                System.GC.Collect();
                            }
                        }
                        catch (Exception e)
                        {
                            log.Error(e);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Runs on every return to the activity: the view model is refreshed and every image
        /// attribute gets a new TakePicture command.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                if (ViewModel != null)
                {
                    ViewModel.Refresh();

                    foreach (ImageAttributeViewModel imageModel in ViewModel.FieldsViewModels.Where(item => item is ImageAttributeViewModel))
                    {
                        // Each command captures its own image attribute, so the right one becomes
                        // m_activeImageViewModel.
                        ImageAttributeViewModel vm = imageModel;
                        imageModel.TakePicture = new MvxCommand(() =>
                        {
                            // GetPictureIntent sets m_imagePath and m_imageName before the chooser
                            // starts; the active model is assigned right after, which still
                            // precedes OnActivityResult because the result is delivered later.
                            StartActivityForResult(GetPictureIntent(vm.Project.GetPath(ProjectPathType.Images)), 0);
                            m_activeImageViewModel = vm;
                        });
                    }

                    // Any menu item click opens the scheme attributes and reports the click as
                    // handled.
                    MenuItemClickCommand = item =>
                    {
                        ViewModel.ShowSchemeAttributes();
                        return true;
                    };
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        protected override void OnDestroy()
        {
            try
            {
                base.OnDestroy();

                // Clears every image attribute's ImageName, and each assignment fires its
                // ImageName handler.
                RecyclePreviewImages();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Builds a bound frame control whose template is chosen by the adapter for the given model
        /// and whose data context is that model.
        /// </summary>
        private MvxFrameControl GetAttributeControl(FeatureEditAttributesListAdapter adapter, object context)
        {
            var attributeControl = new MvxFrameControl(adapter.GetTemplateIdForModel(context), this, null)
            {
                DataContext = context,
            };

            // The template's views exist only once they are added as children, so click handlers
            // are attached here rather than right after construction.
            attributeControl.ChildViewAdded += (sender, args) =>
                {
                    try
                    {
                        var button = args.Child.FindViewById<ImageView>(Resource.Id.attributeImage);
                        if (button != null)
                        {
                            // Long press selects the image for deletion; a plain tap views it or
                            // takes a new picture.
                            button.LongClick += OnImageLongPress;
                            button.Click += OnImagePress;
                        }

                        var imageButton = args.Child.FindViewById<ImageButton>(Resource.Id.settingsButton);
                        if (imageButton != null)
                        {
                            // Lets the settings button take focus when it is tapped.
                            imageButton.Click += (o, eventArgs) => imageButton.RequestFocusFromTouch();
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error(e);
                    }
                };

            return attributeControl;
        }

        /// <summary>
        /// Builds a chooser whose main choice is a gallery pick, with camera capture offered as an
        /// extra initial intent. As a side effect it records the target file: for a folder "Images"
        /// and a name "a.jpg" from the view model, m_imageName is "a.jpg" and m_imagePath is the
        /// absolute path ending in "Images/a.jpg".
        /// </summary>
        private Intent GetPictureIntent(string imageFolder)
        {
            Intent intent = new Intent(MediaStore.ActionImageCapture);

            string imageName = ViewModel.GetImageName(imageFolder);
            Java.IO.File file = new Java.IO.File(imageFolder, imageName);
            Android.Net.Uri outputFileUri = Android.Net.Uri.FromFile(file);
            m_imagePath = file.AbsolutePath;
            m_imageName = imageName;

            // ExtraOutput makes the camera app write straight to that file, so the camera branch
            // of OnActivityResult needs no copy.
            intent.PutExtra(MediaStore.ExtraOutput, outputFileUri);

            Intent pickPhotoIntent = new Intent();
            pickPhotoIntent.SetType("image/*");
            pickPhotoIntent.SetAction(Intent.ActionPick);

            SendBroadcast(intent);

            Intent chooserIntent = Intent.CreateChooser(pickPhotoIntent, "Select or take a new Picture");
            // ExtraTitle replaces the title passed to CreateChooser with the localized string.
            chooserIntent.PutExtra(Intent.ExtraTitle, ALRINOR.Zeno.AppCore.Strings.Select);
            chooserIntent.PutExtra(Intent.ExtraInitialIntents, new IParcelable[] { intent });

            return chooserIntent;
        }

        /// <summary>
        /// Walks up from the view to the nearest MvxFrameControl ancestor and returns its data
        /// context as T; gives null for a null view, no such ancestor, or a data context of another
        /// type.
        /// </summary>
        private T GetViewModelFromFrameControl<T>(View view)
            where T : class
        {
            if (view == null)
            {
                return default(T);
            }

            IViewParent viewParent = view.Parent;
            while (viewParent != null)
            {
                if (viewParent is MvxFrameControl)
                {
                    break;
                }

                viewParent = viewParent.Parent;
            }

            return (viewParent as MvxFrameControl)?.DataContext as T;
        }

        /// <summary>
        /// Selects the pressed image, starts the delete action mode with the title "1", and grays
        /// the image with a multiply filter that the delete handler clears.
        /// </summary>
        private void OnImageLongPress(object sender, View.LongClickEventArgs e)
        {
            try
            {
                m_selectedItem = sender as View;
                m_selectedItem.RequestFocus();
                m_actionMode = StartActionMode(m_actionModeCallback);
                m_actionMode.Title = "1";

                if (m_selectedItem is ImageView)
                {
                    ((ImageView)sender).SetColorFilter(Android.Graphics.Color.Gray, PorterDuff.Mode.Multiply);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void OnImagePress(object sender, EventArgs e)
        {
            try
            {
                // A tap on the image that is already selected only ends the action mode and clears
                // the selection.
                if (m_selectedItem == sender)
                {
                    m_selectedItem = null;
                    m_actionMode.Finish();
                }
                else
                {
                    var imageModel = GetViewModelFromFrameControl<ImageAttributeViewModel>(sender as View);

                    if (imageModel != null)
                    {
                        // An image attribute with a path opens the file in an image viewer;
                        // without one, a new picture is requested instead.
                        if (!string.IsNullOrWhiteSpace(imageModel.ImagePath))
                        {
                            Intent intent = new Intent();
                            intent.SetAction(Intent.ActionView);
                            intent.SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(imageModel.ImagePath)), "image/*");
                            intent.PutExtra(Intent.ExtraShortcutName, "Show Picture");
                            StartActivity(intent);
                        }
                        else
                        {
                            // TakePicture is assigned in OnResume, so it exists by the time the
                            // activity is shown.
                            imageModel.TakePicture.Execute(null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Clears the image name of every image attribute, firing the ImageName handlers.
        /// </summary>
        private void RecyclePreviewImages()
        {
            if (ViewModel != null)
            {
                foreach (ImageAttributeViewModel imageModel in ViewModel.FieldsViewModels.Where(item => item is ImageAttributeViewModel))
                {
                    imageModel.ImageName = null;
                }
            }
        }

        /// <summary>
        /// Handles the action mode's menu item whatever it is: deletes the current image of the
        /// selected control's attribute, removes the gray filter, and ends the mode.
        /// </summary>
        private void m_actionModeCallback_OnActionItemClickedEvent(ActionMode mode, IMenuItem item)
        {
            try
            {
                var imageModel = GetViewModelFromFrameControl<ImageAttributeViewModel>(m_selectedItem);

                if (imageModel != null)
                {
                    imageModel.DeleteCurrentImage();
                }

                if (m_selectedItem is ImageView)
                {
                    ((ImageView)m_selectedItem).ClearColorFilter();
                }
                mode.Finish();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Adds one menu item, id 1, with a trash icon, always shown in the action bar.
        /// </summary>
        private void m_actionModeCallback_OnCreateActionModeEvent(ActionMode mode, IMenu menu)
        {
            try
            {
                IMenuItem item = menu.Add(0, 1, 0, Strings.ActionMenuHintRemove);
                item.SetIcon(Resource.Drawable.Trash);
                item.SetShowAsAction(Android.Views.ShowAsAction.Always);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void m_actionModeCallback_OnDestroyActionModeEvent(ActionMode mode) { }

        /// <summary>
        /// Gives the base class TocView as this activity's parent activity type.
        /// </summary>
        protected override Type ParentActivity
        {
            get { return typeof(TocView); }
        }
    }
}
