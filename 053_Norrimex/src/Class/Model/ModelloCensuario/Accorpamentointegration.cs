/*
 * Declares an empty internal class that has no members or behavior.
 */
namespace Norrimex.Class.Model.ModelloCensuario
{
    internal class Accorpamentointegration
    {
    }
}
