/*
 * Describes one panel button as read from JSON: the function it runs, its label, a free-form
 * parameter and its position and size. Funkcja resolves the function by taking function_type when
 * it is present and otherwise mapping function_name through NameToType.
 */
using Newtonsoft.Json;
using System;

namespace AlraRel.iKSORIS.Common
{
    public class ButtonData
    {
        [JsonProperty(PropertyName = "function_name")]
        public String NazwaFunkcji { get; set; }

        [JsonProperty(PropertyName = "function_type")]
        public ButtonFunctionType? TypFunkcji { get; set; }

        [JsonProperty(PropertyName = "label")]
        public String Etykieta { get; set; }

        [JsonProperty(PropertyName = "param")]
        public Object Parametr { get; set; }

        [JsonProperty(PropertyName = "x")]
        public Int32 X { get; set; }

        [JsonProperty(PropertyName = "y")]
        public Int32 Y { get; set; }

        [JsonProperty(PropertyName = "height")]
        public Int32 Wysokosc { get; set; }

        [JsonProperty(PropertyName = "width")]
        public Int32 Szerokosc { get; set; }

        public ButtonFunctionType? Funkcja => TypFunkcji ?? NameToType(NazwaFunkcji);

        /// <summary>
        /// The name is lowercased before matching, so "Parking2" gives PARKING2. Both the accented
        /// and the plain spelling of wejscie give WEJSCIE. Null, empty or unknown names such as
        /// "parking3" give null.
        /// </summary>
        public ButtonFunctionType? NameToType(String name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return null;
            }

            name = name.ToLower();

            switch (name)
            {
                case "karnety":
                    return ButtonFunctionType.KARNETY;
                case "vouchery":
                    return ButtonFunctionType.VOUCHERY;
                case "towary":
                    return ButtonFunctionType.TOWARY;
                case "piu":
                    return ButtonFunctionType.PIU;
                case "rozlicz_bilet":
                    return ButtonFunctionType.ROZLICZ_BILET;
                case "rozlicz_cykl":
                    return ButtonFunctionType.ROZLICZ_CYKL;
                case "parking":
                    return ButtonFunctionType.PARKING;
                case "parking2":
                    return ButtonFunctionType.PARKING2;
                case "wejście":
                case "wejscie":
                    return ButtonFunctionType.WEJSCIE;
                case "zasilenia_spv":
                    return ButtonFunctionType.ZASILENIA_SPV;
                default:
                    return null;
            }
        }

    }
}
