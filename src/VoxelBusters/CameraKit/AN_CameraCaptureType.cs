/*
 * Capture sizes: thumbnail is 0 and full-size photo is 1.
 */
namespace VoxelBusters.CameraKit
{
	public enum AN_CameraCaptureType
	{
		Thumbnail		= 0,
		FullSizePhoto 	= 1,
	}
}
