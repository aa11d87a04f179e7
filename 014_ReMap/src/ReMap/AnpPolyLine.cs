namespace ReMap
{
}
