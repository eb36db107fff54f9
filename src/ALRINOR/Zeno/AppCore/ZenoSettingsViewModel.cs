using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.AppCore
{
    public class ZenoSettingsViewModel : BaseViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public string Title { get; set; }

        /// <summary>
        /// Builds the groups from the bundle. "Categories" holds category names separated by ';'.
        /// Each name is also a key whose value lists item type names separated by ';', each
        /// optionally followed by ':' and an init parameter. Example: Categories = "A;B" and A =
        /// "NsX.ItemX, AsmX;NsY.ItemY, AsmY:p".
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                // Without the key, Categories stays null.
                if (parameters != null && parameters.Data.ContainsKey("Categories"))
                {
                    // first list all groups 
                    Categories = new List<SettingsGroupViewModel>();

                    // Categories is assigned before the loop, so a failure part-way leaves the
                    // groups added so far, and the exception is logged.
                    foreach (var category in parameters.Data["Categories"].Split(';').ToList())
                    {
                        // Get all type of items in this group
                        var itemTypesName = (from name in parameters.Data[category].Split(';') select name.Split(':')).ToList();

                        // Names must resolve through Type.GetType, which means assembly-qualified
                        // unless the type is in the calling assembly or mscorlib.
                        var itemTypes = (from typeName in itemTypesName
                                         select Type.GetType(typeName.First())).ToList();

                        // Find out all new instance from those types 
                        var items = (from type in itemTypes
                                     let item = Mvx.IocConstruct(type)
                                     select item).Cast<SettingsItemViewModel>().ToList();

                        // Iterate through all new instances for special initialize
                        items.Zip(itemTypesName, InitSpecial).ToList();

                        // Group items into group
                        Categories.Add(new SettingsGroupViewModel { Name = category, Items = items });
                    }

                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Zip is lazy, so the ToList after it is what actually runs this for each item, paired by
        /// position. names[0] is the type and names[1] is the parameter; any further ':' pieces are
        /// ignored.
        /// </summary>
        private bool InitSpecial(SettingsItemViewModel item, string[] names)
        {
            // if the size of names array is less than 2, then it didn't contain any parameters for special initialize
            if (names.Count() < 2)
                return false;


            //Get parameter for initialize, in the string array, the first element is name of item,
            // second element is initialize parameter
            var initParameter = names.Skip(1).FirstOrDefault();
            // Get the class definition of item
            var type = item.GetType().GetTypeInfo();

            // Check whether the definition of item contain a publish function name Init which take only one string parameter
            var existInit = (from mi in type.GetMethods()
                             where mi.Name == "Init" && mi.GetParameters().Count() == 1 && mi.GetParameters().Single().ParameterType.Equals(typeof(string))
                             select mi).Any();

            // Execute init function to avoid weird runtime error
            if (existInit)
                type.InvokeMember("Init", BindingFlags.InvokeMethod, null, item, new object[] { initParameter });

            // True means a parameter was present, whether or not a public Init(string) was found.
            // The caller ignores the result.
            return true;
        }

        public List<SettingsGroupViewModel> Categories { get; set; }
    }
}
