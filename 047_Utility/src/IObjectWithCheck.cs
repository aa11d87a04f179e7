/*
 * Contract for an object that can be checked and is matched by an integer Identity.
 */
using System;

namespace Utility
{
    public interface IObjectWithCheck
    {
        bool IsChecked { get; set; }
        int Identity { get; set; }

        event EventHandler OnCheckChanged;

        void SetChecked(bool bIsChecked);
    }
}
