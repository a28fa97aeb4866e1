/*
 * Tests ParserZnacznikow.Parse, which replaces square-bracketed markers in a template with values
 * read from an object. Markers can follow dotted property paths, take comma-separated options, or
 * read DANEDODATKOWE@key entries from an extra dictionary. One builder supplies the same Terminal
 * to every case, so the expected strings depend only on its fixed values.
 */
using System;
using System.Collections.Generic;
using AlraRel.iKSORIS.Common.Transakcje;
using AlraRel.iKSORIS.Common.Wydruki;
using Xunit;

namespace Tests.Part005Wydruki
{
    public class ParserZnacznikowTests
    {
        private static Terminal NowyTerminal()
        {
            return new Terminal
            {
                Nazwa = "Terminal kasa 1",
                Tid = "T0012345",
                DataUtworzenia = new DateTime(2024, 3, 7, 14, 5, 0),
                Typ = new TerminalTyp { Id = 101, Nazwa = "FiservGov" }
            };
        }

        [Fact]
        public void Template_markers_are_filled_from_the_object_and_the_extra_data()
        {
            // Combines a nested path, a date format option and an extra-data key in one template,
            // so a single string checks that all three kinds of marker are filled in place and
            // that literal text between markers is kept.
            string wzorzec = "Terminal: [Nazwa] ([Typ.Nazwa]) TID [Tid] od [DataUtworzenia, format=dd.MM.yyyy] kasa [DANEDODATKOWE@kasa]";

            string wynik = ParserZnacznikow.Parse(wzorzec, NowyTerminal(), null, new Dictionary<string, string> { { "kasa", "K2" } });

            Assert.Equal("Terminal: Terminal kasa 1 (FiservGov) TID T0012345 od 07.03.2024 kasa K2", wynik);
        }

        /// <summary>
        /// An unknown name, whether top-level or nested, leaves its marker text unchanged. Mid,
        /// which the Terminal builder never sets, prints empty, and so does a missing extra-data
        /// key. The lowercase nazwa case shows that names are matched without regard to case before
        /// limit cuts the result to 8 characters. The lacznik option adds nothing when the marker
        /// has a single value.
        /// </summary>
        [Theory]
        [InlineData("[Nazwa, znaki=wielkie]", "TERMINAL KASA 1")]
        [InlineData("[nazwa, znaki=male, limit=8]", "terminal")]
        [InlineData("[Mid]", "")]
        [InlineData("[Nieznane]", "[Nieznane]")]
        [InlineData("[Typ.Nieznane]", "[Typ.Nieznane]")]
        [InlineData("[DANEDODATKOWE@brak]", "")]
        [InlineData("[Nazwa, lacznik='; '] / [Tid, lacznik='; ']", "Terminal kasa 1 / T0012345")]
        public void Marker_options_and_unknown_names(string wzorzec, string oczekiwany)
        {
            Assert.Equal(oczekiwany, ParserZnacznikow.Parse(wzorzec, NowyTerminal()));
        }

        [Fact]
        public void Escape_function_is_applied_unless_params_say_noescape()
        {
            var terminal = NowyTerminal();
            terminal.Nazwa = "A&B";
            // The escape function goes in as the third argument and is applied to substituted
            // values. A marker with params=noescape skips it, so one template yields the escaped
            // and the raw name side by side.
            Func<string, string> escape = s => s.Replace("&", "&amp;");

            Assert.Equal("A&amp;B|A&B", ParserZnacznikow.Parse("[Nazwa]|[Nazwa, params=noescape]", terminal, escape));
        }
    }
}
