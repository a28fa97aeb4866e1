/*
 * Parking ticket data; entry_time and exit_time stay null when missing.
 */
using System;

namespace AlraRel.iKSORIS.Common.OpenApi.Iksoris.Models
{
    public class ModelParkingTicket
    {
        public string identifier { get; set; }

        public string barcode { get; set; }

        public DateTime? entry_time { get; set; }

        public DateTime? exit_time { get; set; }

    }

}
