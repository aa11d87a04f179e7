/*
 * Holds a name and a type together with an IsLotto flag that starts true; the constructor sets
 * only the name and type.
 */
using System;

namespace Norrimex
{
  class AnModCensOp
  {
    string m_csName;
    string m_csType;
    bool m_bIsLotto = true;

    public string Name
    {
      get { return m_csName; }
      set { m_csName = value; }
    }

    public string Type
    {
      get { return m_csType; }
      set { m_csType = value; }
    }

    public bool IsLotto
    {
      get { return m_bIsLotto; }
      set { m_bIsLotto = value; }
    }

    public AnModCensOp(string csName, string csType)
    {
      m_csName = csName;
      m_csType = csType;
    }
  }
}
