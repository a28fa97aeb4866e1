/*
 * Nine string constants whose values equal their own names. As const fields, their values are
 * copied into referencing assemblies at compile time, so changing one requires rebuilding those
 * assemblies.
 */
namespace AlraRel.iKSORIS.Common.PolaDodatkowe
{
    public static class PolaDodatkoweTyp
    {
        public const string STRING = "STRING";
        public const string TEXT = "TEXT";
        public const string BOOL = "BOOL";
        public const string INT = "INT";
        public const string DECIMAL = "DECIMAL";
        public const string HTML = "HTML";
        public const string DATETIME = "DATETIME";
        public const string DATE = "DATE";
        public const string FILE = "FILE";
    }
}
