/*
 * Declares delegate signatures for callbacks that report an IProperty being added or changed.
 */
namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Define event handler delegates
    /// </summary>
    public abstract class PropertySetEvents
    {
        #region Public Event Handler Delegates
        public delegate void OnPropertyAdded(IProperty prop);
        public delegate void OnPropertyChanged(IProperty prop);
        #endregion
    };


}
