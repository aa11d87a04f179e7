/*
 * Classifies a block name by splitting it on underscores: a first token "T" means terrain feature,
 * otherwise the second token chooses plain or BIM block.
 */
using System;

namespace EvroTec.Support.Manager
{
    public static class AnParserBlockMngr
    {
        public static BLOCK_TYPE GetBLOCK_TYPE(string blockName)
        {
            try
            {
                // Null or empty input throws into the local catch, so the caller gets UNKNOWN.
                if (string.IsNullOrEmpty(blockName))
                {
                    throw new Exception("NULL OR EMPTY DWG BLOCK NAME");
                }

                string[] splitted = blockName.Split('_');

                if (splitted.Length < 2)
                {
                    return BLOCK_TYPE.BLOCK;
                }
                else
                {
                    // The prefix check comes first: "T_BB" is a terrain feature and "A_BB_2" is a
                    // BIM block.
                    if (splitted[0] == "T")
                    {
                        return BLOCK_TYPE.TERRAIN_FEATURE;
                    }

                    switch (splitted[1])
                    {
                        case "B":
                            return BLOCK_TYPE.BLOCK;
                        case "BB":
                            return BLOCK_TYPE.BIM_BLOCK;
                        default:
                            return BLOCK_TYPE.BLOCK;
                    }
                }
            }
            catch (Exception)
            {
                return BLOCK_TYPE.UNKNOWN;
            }
        }
    }
}
