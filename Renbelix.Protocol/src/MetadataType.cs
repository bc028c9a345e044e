/*
 * Metadata kinds; Thumbnail and Preview alias the values 1 and 2.
 */
namespace Renbelix.Protocol
{
	public enum MetadataType
	{
		None = 0,
		FileThumbnail = 1,
		FilePreview = 2,
		Thumbnail = FileThumbnail,
		Preview = FilePreview,
	}
}
