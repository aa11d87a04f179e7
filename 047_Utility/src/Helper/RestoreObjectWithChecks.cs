/*
 * Keeps a set of checked items in step with checkable objects, matching them by Identity rather
 * than by reference. AddTo puts an item into the set when it is checked, and removes every entry
 * with the same Identity when it is not. RestoreItemWithCheck later marks as checked each object
 * in a current list whose Identity appears in that set. Any null argument throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utility.Helper
{
    public class RestoreObjectWithChecks
    {
        /// <summary>
        /// Matching is by Identity, so a list rebuilt from fresh instances is still restored. For
        /// each remembered item, only the first current object with that Identity is checked, and
        /// no object is ever unchecked here.
        /// </summary>
        public static void RestoreItemWithCheck(HashSet<IObjectWithCheck> cPrevious, IList<IObjectWithCheck> cCurrents)
        {
            if (cPrevious == null)
            {
                throw new Exception("Custom Error: " + Status.eStatus.OBJ_REQUIRED);
            }

            if (cCurrents == null)
            {
                throw new Exception("Custom Error: " + Status.eStatus.OBJ_REQUIRED);
            }

            if (cCurrents.Count() > 0)
            {
                foreach (var cItem in cPrevious)
                {
                    var cObjectCheckedItem = cCurrents.FirstOrDefault(foo => foo.Identity == cItem.Identity);
                    if (cObjectCheckedItem != null)
                    {
                        cObjectCheckedItem.SetChecked(true);
                    }
                }
            }


        }

        public static void AddTo(IObjectWithCheck cItem, HashSet<IObjectWithCheck> cItems)
        {
            if (cItem == null)
            {
                throw new Exception("Custom Error: " + Status.eStatus.OBJ_REQUIRED);
            }

            if (cItems == null)
            {
                throw new Exception("Custom Error: " + Status.eStatus.OBJ_REQUIRED);
            }

            // Zero or negative ids throw before the set is read or changed.
            if (cItem.Identity <= 0)
            {
                throw new Exception("Custom Error: IdIdentity must be greater than 0");
            }

            if (cItem.IsChecked)
            {
                //controllo se l'oggetto esiste già
                if (cItems.Count > 0)
                {
                    // The HashSet uses the items' own equality, which may not follow Identity.
                    // This lookup keeps a second instance with an Identity already present from
                    // being added.
                    var cObjectItem = cItems.FirstOrDefault(foo => foo.Identity == cItem.Identity);
                    if (cObjectItem != null)
                    {
                        return;
                    }
                }

                //aggiungo item
                cItems.Add(cItem);
            }
            else
            {
                //rimuovo dalla lista
                if (cItems.Count == 0)
                {
                    return;
                }

                // Removes every entry with that Identity, including other instances that carry it.
                cItems.RemoveWhere(foo => foo.Identity == cItem.Identity);
            }

        }


    }
}
