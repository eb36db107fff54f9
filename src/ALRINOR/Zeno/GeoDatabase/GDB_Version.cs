/*
 * Describes a database version as major.minor.revision. Each new instance copies the static
 * fields, so CurrentVersion returns a fresh object holding their values at that moment; with the
 * values shown, ToString gives "1.0.0".
 */
namespace ALRINOR.Zeno.GeoDatabase
{
	public class GDB_Version
	{
        public static byte MAJOR_VERSION = 1;
        public static byte MINOR_VERSION = 0;
        public static short REVISION_VERSION = 0;

        public static GDB_Version CurrentVersion 
        { 
            get 
            {
                return new GDB_Version();
            }
        }

        public byte Major { get; set; }

        public byte Minor { get; set; }

        public short Revision { get; set; }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", Major, Minor,Revision);
        }

        public GDB_Version()
        {
            Major = MAJOR_VERSION;
            Minor = MINOR_VERSION;
            Revision = REVISION_VERSION;
        }

    }
}
