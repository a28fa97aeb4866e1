/*
 * Holds a panel's size and button list as read from JSON, mapping the keys height, width and
 * buttons onto its properties.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common
{
    public class PanelData
    {
        [JsonProperty(PropertyName = "height")]
        public Int32 Wysokosc { get; set; }
        [JsonProperty(PropertyName = "width")]
        public Int32 Szerokosc { get; set; }

        [JsonProperty(PropertyName = "buttons")]
        public List<ButtonData> Przyciski { get; set; }
    }
}
