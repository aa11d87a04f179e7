/*
 * Media kinds, each pinned to an explicit integer from 0 to 16, ending with JSON form schema and
 * JSON form data.
 */
namespace MapMobData.Net.Models
{
    public enum MediaType
    {
        Image = 0,
        Video = 1,
        Audio = 2,
        YouTube = 3,
        WebPage = 4,
        PDF = 5,
        Download = 6,
        Slide = 7,
        SlideSound = 8,
        Zip = 9,
        Text = 10,
        Matterport = 11,
        File = 12,
        Directory = 13,
        Log = 14,
        JsonFormSchema = 15,
        JsonFormData = 16
    }
}
