/*
 * Marks an enum field with the display name the combo box lists for that member.
 */
using System;
using System.Runtime.CompilerServices;

namespace AlraRel.DevExpressTools.ComboBox
{
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
  public class ComboEnumAttribute : Attribute
  {
    public string Name { get; private set; }
    public ComboEnumAttribute(string displayName) { Name = displayName; }
  }
}
