/*
 * Holds one settable category value chosen from three kinds: Ordinaria, Semplificata or Speciale.
 */
namespace Norrimex.Enums
{
  public class TipoCategoria
  {
    public enum eTipoCategoria : int { Ordinaria, Semplificata, Speciale };
    private eTipoCategoria m_eCategoria;


    public eTipoCategoria Categoria
    {
      get { return m_eCategoria; }
      set { m_eCategoria = value; }
    }
  }
}
