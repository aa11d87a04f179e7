/*
 * Defines two section kinds, Plane and Box, and no others.
 */
namespace IxriVo.Section;

public enum SectionMode
{
    Plane,
    Box
}
