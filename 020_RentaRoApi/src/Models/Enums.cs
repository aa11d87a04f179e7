/*
 * Declares three plain enums whose members take implicit values from zero in declaration order, so
 * reordering or inserting members changes any stored or serialized numbers.
 */
namespace RentaRo.Api.Models
{
    public enum Kind
    {
        Section,
        Item,
        Instanteat,
    }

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
        Zip,
    }

    public enum Provider
    {
        LOCAL,
        CLOUD,
    }
}
