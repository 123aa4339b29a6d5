/*
 * Maps numeric CST codes for PIS and COFINS to the matching ACBrLib enum values. It does this
 * through two static dictionaries that share the same 33 keys: 1–9, 49–56, 60–67, 70–75, 98 and
 * 99. Looking up an absent code such as 10 or 57 with the indexer throws KeyNotFoundException,
 * while TryGetValue returns false instead. The constructor does nothing, and the maps are used
 * through the class itself.
 */
using ACBrLib.Core.DFe;

namespace BrinoNor.Nfe
{
    public class PisCofins
    {
        public PisCofins()
        {

        }

        /// <summary>
        /// Keys are the CST as an integer, not a zero-padded string, so the code 01 is key 1 and
        /// yields CSTPIS.pis01.
        /// </summary>
        public static Dictionary<int, CSTPIS> CstPis = new Dictionary<int, CSTPIS>
        {
            { 1, CSTPIS.pis01 },
            { 2, CSTPIS.pis02 },
            { 3, CSTPIS.pis03 },
            { 4, CSTPIS.pis04 },
            { 5, CSTPIS.pis05 },
            { 6, CSTPIS.pis06 },
            { 7, CSTPIS.pis07 },
            { 8, CSTPIS.pis08 },
            { 9, CSTPIS.pis09 },
            { 49, CSTPIS.pis49 },
            { 50, CSTPIS.pis50 },
            { 51, CSTPIS.pis51 },
            { 52, CSTPIS.pis52 },
            { 53, CSTPIS.pis53 },
            { 54, CSTPIS.pis54 },
            { 55, CSTPIS.pis55 },
            { 56, CSTPIS.pis56 },
            { 60, CSTPIS.pis60 },
            { 61, CSTPIS.pis61 },
            { 62, CSTPIS.pis62 },
            { 63, CSTPIS.pis63 },
            { 64, CSTPIS.pis64 },
            { 65, CSTPIS.pis65 },
            { 66, CSTPIS.pis66 },
            { 67, CSTPIS.pis67 },
            { 70, CSTPIS.pis70 },
            { 71, CSTPIS.pis71 },
            { 72, CSTPIS.pis72 },
            { 73, CSTPIS.pis73 },
            { 74, CSTPIS.pis74 },
            { 75, CSTPIS.pis75 },
            { 98, CSTPIS.pis98 },
            { 99, CSTPIS.pis99 },
        };

        /// <summary>
        /// Holds the same key set as CstPis and maps it to CSTCofins. When a code is added, add it
        /// to both maps, or the lookup will fail for only one of the two taxes.
        /// </summary>
        public static Dictionary<int, CSTCofins> CstCofinsMap = new Dictionary<int, CSTCofins>
        {
            { 1, CSTCofins.cof01 },
            { 2, CSTCofins.cof02 },
            { 3, CSTCofins.cof03 },
            { 4, CSTCofins.cof04 },
            { 5, CSTCofins.cof05 },
            { 6, CSTCofins.cof06 },
            { 7, CSTCofins.cof07 },
            { 8, CSTCofins.cof08 },
            { 9, CSTCofins.cof09 },
            { 49, CSTCofins.cof49 },
            { 50, CSTCofins.cof50 },
            { 51, CSTCofins.cof51 },
            { 52, CSTCofins.cof52 },
            { 53, CSTCofins.cof53 },
            { 54, CSTCofins.cof54 },
            { 55, CSTCofins.cof55 },
            { 56, CSTCofins.cof56 },
            { 60, CSTCofins.cof60 },
            { 61, CSTCofins.cof61 },
            { 62, CSTCofins.cof62 },
            { 63, CSTCofins.cof63 },
            { 64, CSTCofins.cof64 },
            { 65, CSTCofins.cof65 },
            { 66, CSTCofins.cof66 },
            { 67, CSTCofins.cof67 },
            { 70, CSTCofins.cof70 },
            { 71, CSTCofins.cof71 },
            { 72, CSTCofins.cof72 },
            { 73, CSTCofins.cof73 },
            { 74, CSTCofins.cof74 },
            { 75, CSTCofins.cof75 },
            { 98, CSTCofins.cof98 },
            { 99, CSTCofins.cof99 },
        };

    }
}
