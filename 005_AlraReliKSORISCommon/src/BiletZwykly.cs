/*
 * Extends the ticket base with a sale document and with text forms of the ticket barcode. The
 * copying constructor lets the base copy the common data, then carries the document over.
 */
namespace AlraRel.iKSORIS.Common
{
    using AlraRel.iKSORIS.Common.Database;
    using AlraRel.iKSORIS.Common.Dokumenty;
    using AlraRel.iKSORIS.Common.Kontrahenci;
    using AlraRel.iKSORIS.Common.Rabaty;
    using AlraRel.iKSORIS.Common.Transpondery;
    using AlraRel.iKSORIS.Common.Wydruki;
    using AlraRel.IKSORIS.Printers;
    using AlraRel.Tools.Common;
    using System;

    public abstract class BiletZwykly : BiletBase
    {
        protected Dokument _Dokument;

        public BiletZwykly() { }

        protected BiletZwykly(BiletZwykly bilet) : base(bilet)
        {
            this.Dokument = bilet.Dokument;
        }

        public virtual Dokument Dokument
        {
            get { return _Dokument; }
            set { _Dokument = value; }
        }

        public string Kod { get { return this.KodKreskowyGet().ToString(); } }

        public string NumerKod
        {
            // For example, Id 42 gives "42", a newline, then the barcode text.
            get { return this.Id + Environment.NewLine + this.Kod; }
        }


    }
}
