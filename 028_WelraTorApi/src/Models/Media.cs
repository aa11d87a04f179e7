/*
 * MediaType lists content kinds from Image to Zip; Provider has two storage locations, LOCAL or
 * CLOUD.
 */
namespace WelraTor.Api.Models
{
    public enum MediaType
    {
        Image,
        Video,
        Audio,
        YouTube,
        WebPage,
        PDF,
        Download,
        Slide,
        SlideSound,
        Zip
    }

	public enum Provider
	{
		LOCAL,
        CLOUD
	};
}
