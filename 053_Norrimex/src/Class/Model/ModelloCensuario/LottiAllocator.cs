using System;
using System.Collections.Generic;

namespace Norrimex.Class.Model.ModelloCensuario
{
    /// <summary>
    /// Assegna la lettera di minuta per ogni lotto con una singola istanza condivisa
    /// tra tutti i generatori di minuta: uno stesso lotto di partenza prende sempre la
    /// stessa lettera indipendentemente da quanti fogli di minuta genera.
    /// </summary>
    public sealed class LottiAllocator
    {
        private readonly Dictionary<string, char> _lettereAssegnate = new(StringComparer.OrdinalIgnoreCase);
        private char _prossimaLettera = 'A';

        /// <summary>
        /// Restituisce la lettera assegnata al lotto con l'identificativo dato, assegnandone una nuova la prima volta.
        /// </summary>
        public string LetteraPer(string identificativoLotto)
        {
            if (string.IsNullOrWhiteSpace(identificativoLotto))
                throw new ArgumentException("Identificativo di lotto non valido.", nameof(identificativoLotto));

            // Lookup is case-insensitive, so "lotto1" and "LOTTO1" receive the same letter.
            if (!_lettereAssegnate.TryGetValue(identificativoLotto, out char lettera))
            {
                // Checked before assignment: after 'Z' the counter becomes '[', so a 27th new lot
                // throws instead of getting a non-letter.
                if (_prossimaLettera > 'Z')
                    throw new InvalidOperationException("Superato il numero massimo di lotti gestibili con lettere singole (A-Z). Valutare uno schema a doppia lettera (AA, AB, ...) se la pratica ne richiede di più.");

                lettera = _prossimaLettera;
                _lettereAssegnate[identificativoLotto] = lettera;
                // Letters are never released, so the order of first requests decides which lot
                // gets which letter.
                _prossimaLettera++;
            }

            return lettera.ToString();
        }

        /// <summary>True se al lotto dato è già stata assegnata una lettera.</summary>
        public bool GiaAssegnato(string identificativoLotto) => _lettereAssegnate.ContainsKey(identificativoLotto);
    }
}
