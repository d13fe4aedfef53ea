/*
 * Holds eleven double values for a note: CabMenu, an ArtiTotal with four numbered P1 to P4
 * companions, and a MaxTotal with its own four. The constructor zeroes each one explicitly, which
 * matches the field defaults, so a JSON object missing any key yields 0 for it.
 */
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_PrioridadesNota
    {
        [JsonProperty("cabMenu")]
        public double CabMenu;
        [JsonProperty("artiTotal")]
        public double ArtiTotal;
        [JsonProperty("artiP1")]
        public double ArtiP1;
        [JsonProperty("artiP2")]
        public double ArtiP2;
        [JsonProperty("artiP3")]
        public double ArtiP3;
        [JsonProperty("artiP4")]
        public double ArtiP4;
        [JsonProperty("maxTotal")]
        public double MaxTotal;
        [JsonProperty("maxP1")]
        public double MaxP1;
        [JsonProperty("maxP2")]
        public double MaxP2;
        [JsonProperty("maxP3")]
        public double MaxP3;
        [JsonProperty("maxP4")]
        public double MaxP4;

        public Obj_PrioridadesNota()
        {
            CabMenu = 0;
            ArtiTotal = 0;
            ArtiP1 = 0;
            ArtiP2 = 0;
            ArtiP3 = 0;
            ArtiP4 = 0;
            MaxTotal = 0;
            MaxP1 = 0;
            MaxP2 = 0;
            MaxP3 = 0;
            MaxP4 = 0;
        }

    }
}
