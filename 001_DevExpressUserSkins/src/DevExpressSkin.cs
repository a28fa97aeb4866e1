/*
 * Supplies a skin name and its lowercase, dot-ended form as a string array.
 */
using System;
 
namespace DevExpress.UserSkins
{
  public class DevExpressSkin
  {
    public DevExpressSkin() { }
    public String[] SkinInfo1
    {
      get
      {
        // A fresh array on every read, so caller edits stay local.
        return new String[] { "DevExpressSkin_Office_2010_Blue", "devexpressskin_office_2010_blue." };
      }
    }
  }
}
