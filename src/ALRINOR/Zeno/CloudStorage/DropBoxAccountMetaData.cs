/*
 * Holds account data: the interface's Id comes from account_id, and its Name comes from
 * Name.display_name.
 */
namespace ALRINOR.Zeno.CloudStorage
{
    public class DropBoxAccountMetaData : IAccountMetaData
    {
        public string Uid { get; set; }

        /// <summary>
        /// This throws NullReferenceException while Name is null.
        /// </summary>
        public string Display_Name { get { return Name.display_name; } }

        public NameData Name { get; set; }

        public string account_id { get; set; }

        public string Id { get { return account_id; } }

        string IAccountMetaData.Name { get { return Display_Name; } }

        public class NameData
        {
            public string display_name { get; set; }
        }
    }
}
