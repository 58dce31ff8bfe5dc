/*
 * Delegate shape for callbacks that receive updated export width and height values.
 */
namespace ScratchDataViewer
{
	public delegate void ExportParametersUpdatedHandler(int Width, int Height);
}
