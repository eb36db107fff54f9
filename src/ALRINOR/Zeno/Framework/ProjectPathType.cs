/*
 * Project path kinds Root, Images, Videos and Observations, numbered from 0.
 */
namespace ALRINOR.Zeno.Framework
{
    public enum ProjectPathType
    {
        Root,
        Images,
        Videos,
        Observations,
    }
}
