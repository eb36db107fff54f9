/*
 * A tool container that also keeps one active tool, which can be set.
 */
namespace ALRINOR.Zeno.Framework
{
	public interface IToolGroup:IToolContainer
	{
		ITool ActiveTool{ get; set;}
	}
}
