/*
 * Builds the form definition for adding, editing or viewing a kontrahent or uczestnik record from
 * XML taken from Akcja.GetByName, with a built-in layout as the last fallback. The constructor
 * picks and parses that XML into UstawieniaAkcji, works out DomyslnyRodzaj from its rodzaj
 * elements, and registers in FieldTypes the control type of every field name a layout may use.
 * SetRodzaj must be called afterwards to choose one rodzaj block. It passes that block to
 * LoadFromXML, which turns grupa and element nodes into FormGroup and FormElement objects checked
 * against FieldTypes. It then prepends a rodzaj selector group and calls Generate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.FormTools;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using AlraRel.iKSORIS.Common.Slowniki;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
  public class KontrahentFormTool : FormTool
  {
    /// <summary>
    /// Parsed layout whose root holds one rodzaj element per contractor kind; set once in the
    /// constructor and searched by SetRodzaj for the block of the chosen kind.
    /// </summary>
    public XDocument UstawieniaAkcji { get; private set; }

    private int _DomyslnyRodzaj;
    /// <summary>
    /// Kind to preselect. It is the id of the rodzaj marked domyslny="1", else the id of the only
    /// rodzaj, else FIRMA when undefined contractors are not handled, otherwise 0.
    /// </summary>
    public int DomyslnyRodzaj
    {
      get { return _DomyslnyRodzaj; }
    }

    private int _Rodzaj;

    /// <summary>
    /// Must complete before LoadFromXML runs, because layout element names are checked against the
    /// FieldTypes entries registered here.
    /// </summary>
    public KontrahentFormTool(KontrahentFormTypeEnum typ)
    {
      string XML = string.Empty;
      // Each form type sets FormType and names the action whose XML holds its layout;
      // UCZESTNIK_DETAILS reads the same uczestnicy "dodaj" action as UCZESTNIK_INSERT.
      switch (typ)
      {
        case KontrahentFormTypeEnum.KONTRAHENT_INSERT:
          FormType = FormTypeEnum.INSERT;
          XML = Akcja.GetByName("kontrahenci", "dodanie").XML;
          break;
        case KontrahentFormTypeEnum.KONTRAHENT_EDIT:
          FormType = FormTypeEnum.EDIT;
          XML = Akcja.GetByName("kontrahenci", "edycja").XML;
          break;
        case KontrahentFormTypeEnum.KONTRAHENT_DETAILS:
          FormType = FormTypeEnum.DETAILS;
          XML = Akcja.GetByName("kontrahenci", "szczegoly").XML;
          break;
        case KontrahentFormTypeEnum.UCZESTNIK_INSERT:
          FormType = FormTypeEnum.INSERT;
          XML = Akcja.GetByName("uczestnicy", "dodaj").XML;
          break;
        case KontrahentFormTypeEnum.UCZESTNIK_EDIT:
          FormType = FormTypeEnum.EDIT;
          XML = Akcja.GetByName("uczestnicy", "edytuj").XML;
          break;
        case KontrahentFormTypeEnum.UCZESTNIK_DETAILS:
          FormType = FormTypeEnum.DETAILS;
          XML = Akcja.GetByName("uczestnicy", "dodaj").XML;
          break;
      }
      // An empty layout falls back to an insert layout. UCZESTNIK_INSERT and UCZESTNIK_EDIT use
      // uczestnicy/dodaj; every other type, UCZESTNIK_DETAILS included, uses kontrahenci/dodanie.
      if (string.IsNullOrEmpty(XML))
      {
        if (typ == KontrahentFormTypeEnum.UCZESTNIK_INSERT || typ == KontrahentFormTypeEnum.UCZESTNIK_EDIT)
          XML = Akcja.GetByName("uczestnicy", "dodaj").XML;
        else
          XML = Akcja.GetByName("kontrahenci", "dodanie").XML;
      }
      // When that is empty too, DefaultXML supplies the layout, so the string parsed below is
      // never empty.
      if (string.IsNullOrEmpty(XML))
      {
        XML = DefaultXML();
      }

      XDocument xdoc = null;
      // Malformed XML is rethrown as an iKsorisException carrying the parser message instead of
      // the raw XmlException.
      try { xdoc = XDocument.Parse(XML); }
      catch (Exception exc) { throw new iKsorisException("Błąd w konfiguracji XML formularza", exc.Message, exc); }
      UstawieniaAkcji = xdoc;

      // Example: with rodzaj id="1" and rodzaj id="2" domyslny="1", DomyslnyRodzaj becomes 2. With
      // only rodzaj id="1" it becomes 1. With the three unflagged blocks of DefaultXML, the
      // ObslugaKontrahentowNieokreslonych branch decides. A non-numeric id makes TryParse store 0.
      XElement rodzaj = UstawieniaAkcji.Root.Elements("rodzaj").Where(r => r.Attribute("domyslny") != null && r.Attribute("domyslny").Value == "1").FirstOrDefault();
      if (rodzaj != null)
        int.TryParse(rodzaj.Attribute("id").Value, out _DomyslnyRodzaj);
      else if (UstawieniaAkcji.Root.Elements("rodzaj").Count() == 1)
        int.TryParse(UstawieniaAkcji.Root.Elements("rodzaj").First().Attribute("id").Value, out _DomyslnyRodzaj);
      else if (!Kontrahent.ObslugaKontrahentowNieokreslonych)
        _DomyslnyRodzaj = (int)KONTRAHENT_RODZAJ.FIRMA;

      // Registers the control type of each built-in field; LoadFromXML throws "Nieznane pole" for
      // a layout element whose name is not a key here, unless it starts with zgoda.
      FieldTypes.Add("typ", ElementTypeEnum.COMBOMULTI);
      FieldTypes.Add("kategoria", ElementTypeEnum.COMBO);
      FieldTypes.Add("symbol", ElementTypeEnum.TEXT);
      FieldTypes.Add("nazwa", ElementTypeEnum.TEXT);
      FieldTypes.Add("imie", ElementTypeEnum.TEXT);
      FieldTypes.Add("imie2", ElementTypeEnum.TEXT);
      FieldTypes.Add("nazwisko", ElementTypeEnum.TEXT);
      FieldTypes.Add("ulica", ElementTypeEnum.TEXT);
      FieldTypes.Add("numerbudynku", ElementTypeEnum.TEXT);
      FieldTypes.Add("numerlokalu", ElementTypeEnum.TEXT);
      FieldTypes.Add("kodpocztowy", ElementTypeEnum.TEXT);
      FieldTypes.Add("miejscowosc", ElementTypeEnum.TEXT);
      FieldTypes.Add("kraj", ElementTypeEnum.COMBO);
      FieldTypes.Add("nip", ElementTypeEnum.NIP);
      FieldTypes.Add("pesel", ElementTypeEnum.TEXT);
      // regon is registered only when WersjaBazy.CheckMinimumVersion(75, 5) passes. Otherwise a
      // layout containing a regon element fails with an unknown-field error.
      if (WersjaBazy.CheckMinimumVersion(75, 5))
        FieldTypes.Add("regon", ElementTypeEnum.TEXT);
      FieldTypes.Add("adreskorespondencyjny", ElementTypeEnum.CHECKBOX);
      FieldTypes.Add("knazwa", ElementTypeEnum.TEXT);
      FieldTypes.Add("kulica", ElementTypeEnum.TEXT);
      FieldTypes.Add("knumerbudynku", ElementTypeEnum.TEXT);
      FieldTypes.Add("knumerlokalu", ElementTypeEnum.TEXT);
      FieldTypes.Add("kkodpocztowy", ElementTypeEnum.TEXT);
      FieldTypes.Add("kmiejscowosc", ElementTypeEnum.TEXT);
      FieldTypes.Add("kkraj", ElementTypeEnum.COMBO);
      FieldTypes.Add("telefon", ElementTypeEnum.TEXT);
      FieldTypes.Add("telefonkomorkowy", ElementTypeEnum.TEXT);
      FieldTypes.Add("fax", ElementTypeEnum.TEXT);
      FieldTypes.Add("jezyk", ElementTypeEnum.COMBO);
      FieldTypes.Add("email", ElementTypeEnum.TEXT);
      FieldTypes.Add("osobakontaktowa", ElementTypeEnum.TEXT);
      FieldTypes.Add("uwagi", ElementTypeEnum.TEXTAREA);
      FieldTypes.Add("dataurodzenia", ElementTypeEnum.DATE);
      FieldTypes.Add("powiadomieniaemail", ElementTypeEnum.CHECKBOX);
      FieldTypes.Add("powiadomieniasms", ElementTypeEnum.CHECKBOX);
      // One checkbox key zgoda{Id} per consent; the zgody placeholder and explicit zgodaN elements
      // in LoadFromXML read their types from these keys.
      foreach (Zgoda z in Zgoda.Zgody)
        FieldTypes.Add("zgoda" + z.Id, ElementTypeEnum.CHECKBOX);
      FieldTypes.Add("login", ElementTypeEnum.TEXT);
      FieldTypes.Add("plec", ElementTypeEnum.COMBO);
      FieldTypes.Add("rodzajdokumentu", ElementTypeEnum.COMBO);
      FieldTypes.Add("numerdokumentu", ElementTypeEnum.TEXT);
      FieldTypes.Add("edokumenty", ElementTypeEnum.CHECKBOX);
      FieldTypes.Add("edokumentyemail", ElementTypeEnum.TEXTAREA);
      // Extra fields of the KONTRAHENCI card get keys poledodatkowe_{Nazwa}. Only the types
      // STRING, BOOL and TEXT are registered, so an extra field of any other type cannot be placed
      // in a layout.
      foreach (PoleDodatkowe pd in PoleDodatkowe.getPolaDlaKartoteki(KARTOTEKA_ENUM.KONTRAHENCI))
      {
        switch (pd.Typ)
        {
          case "STRING":
            FieldTypes.Add("poledodatkowe_" + pd.Nazwa, ElementTypeEnum.TEXT);
            break;
          case "BOOL":
            FieldTypes.Add("poledodatkowe_" + pd.Nazwa, ElementTypeEnum.CHECKBOX);
            break;
          case "TEXT":
            FieldTypes.Add("poledodatkowe_" + pd.Nazwa, ElementTypeEnum.TEXTAREA);
            break;
        }
      }
      // Dictionaries attached to the KONTRAHENCI card get keys slownik_{Id}: a multi-select combo
      // when Multiple is set, otherwise a single combo.
      foreach (Slownik slownik in Slownik.Slowniki.Where(s => s.Kartoteki.Contains((int)KARTOTEKA_ENUM.KONTRAHENCI)))
      {
        if (slownik.Multiple)
          FieldTypes.Add("slownik_" + slownik.Id, ElementTypeEnum.COMBOMULTI);
        else
          FieldTypes.Add("slownik_" + slownik.Id, ElementTypeEnum.COMBO);
      }
    }

    /// <summary>
    /// Built-in layout with rodzaj blocks 0, 1 and 2, the ids listed in KontrahentRodzaj.Lista.
    /// Every element name in it is registered by the constructor, and each element named zgody is a
    /// placeholder that LoadFromXML expands into consent checkboxes.
    /// </summary>
    private string DefaultXML()
    {
      return
          @"<xml>
                <rodzaj id=""0"">
                <grupa name=""podstawowe"" label=""Dane podstawowe"">
                <element name=""symbol"" label=""Symbol""/>
                <element name=""nazwa"" label=""Nazwa"" required=""1""/>
                <element name=""ulica"" label=""Adres""/>               
                <element name=""kodpocztowy"" label=""Kod"" width=""60""/>
                <element name=""miejscowosc"" label=""Miejscowość"" newrow=""0""/>
                <element name=""kraj"" label=""Kraj"" newrow=""0""/>
                <element name=""nip"" label=""NIP"" validationtype=""NIP""/>
                <element name=""pesel"" label=""PESEL""  validationtype=""PESEL"" newrow=""0""/>
                <element name=""adreskorespondencyjny"" label=""Inny adres korespondencyjny""/>
                </grupa>
                <grupa name=""adreskorespondencyjny"" label=""Adres korespondencyjny"">
                <element name=""knazwa"" label=""Nazwa"" required=""1""/>
                <element name=""kulica"" label=""Adres"" required=""1""/>
                <element name=""kkodpocztowy"" label=""Kod"" required=""1"" width=""80""/>
                <element name=""kmiejscowosc"" label=""Miejscowość"" required=""1"" newrow=""0""/>
                <element name=""kkraj"" label=""Kraj"" required=""1"" newrow=""0""/>
                </grupa>
                <grupa name=""danekontaktowe"" label=""Dane kontaktowe"">                
                <element name=""telefon"" label=""Telefon""/>
                <element name=""fax"" label=""Fax"" newrow=""0""/>
                <element name=""telefonkomorkowy"" label=""Tel.kom.""/>
                <element name=""jezyk"" label=""Język"" required=""1"" newrow=""0"" alt=""Język kontaktu""/>
                <element name=""email"" label=""E-mail"" validationtype=""EMAIL""/>
                <element name=""osobakontaktowa"" label=""Osoba kontaktowa""/>
                </grupa>
                <grupa name=""terminyplatnosci"" label=""Płatności""/>    
                <grupa name=""dodatkowe"" label=""Dodatkowe"">                
                <element name=""uwagi"" label=""Uwagi"" height=""80""/>
                <element name=""dataurodzenia"" label=""Data urodzenia"" width=""170""/>
                </grupa>
                <grupa name=""zgody"" label=""Zgody"">                
                <element name=""zgody""/>
                </grupa>
                </rodzaj>
                <rodzaj id=""1"">
                <grupa name=""podstawowe"" label=""Dane podstawowe"">
                <element name=""imie"" label=""Imie"" required=""1""/>
                <element name=""nazwisko"" label=""Nazwisko"" required=""1"" newrow=""0""/>
                <element name=""email"" label=""E-mail"" validationtype=""EMAIL"" newrow=""0""/>
                <element name=""telefonkomorkowy"" label=""Telefon kom."" mask=""+00 000 000 000""/>		        
                </grupa>
                <grupa name=""podstawowe"" label=""Dane adresowe"">
                <element name=""ulica"" label=""Adres""/>
                <element name=""kodpocztowy"" label=""Kod"" width=""60""/>
                <element name=""miejscowosc"" label=""Miejscowość"" newrow=""0""/>
                <element name=""kraj"" label=""Kraj"" required=""1"" newrow=""0""/>
                <element name=""adreskorespondencyjny"" label=""Inny adres korespondencyjny""/>
                </grupa>
                <grupa name=""adreskorespondencyjny"" label=""Adres korespondencyjny"">
                <element name=""knazwa"" label=""Nazwa"" required=""1""/>
                <element name=""kulica"" label=""Adres"" required=""1""/>
                <element name=""kkodpocztowy"" label=""Kod"" required=""1"" width=""60""/>
                <element name=""kmiejscowosc"" label=""Miejscowość"" required=""1"" newrow=""0""/>
                <element name=""kkraj"" label=""Kraj"" required=""1"" newrow=""0""/>
                </grupa>                
                <grupa name=""pozostaledane"" label=""Pozostałe dane"">                
		        <element name=""pesel"" label=""Pesel"" validationtype=""PESEL""/>
		        <element name=""dataurodzenia"" label=""Data urodzenia"" newrow=""0"" width=""170""/>
		        <element name=""rodzajdokumentu"" label=""Dowód tożsamości"" alt=""Rodzaj dowodu tożsamości""/>                
                <element name=""numerdokumentu"" label=""Numer"" newrow=""0"" alt=""Numer dowodu tożsamości""/>
		        <element name=""jezyk"" label=""Język"" required=""1"" alt=""Język kontaktu"" />
                <element name=""plec"" label=""Płeć"" newrow=""0""/>
                </grupa>
		        <grupa name=""zgody"" label=""Zgody"">                
                <element name=""zgody""/>                
		        <element name=""powiadomieniaemail"" label=""Powiadomienia e-mail""/>		        
                </grupa> 
                </rodzaj>
                <rodzaj id=""2"">
                <grupa name=""podstawowe"" label=""Dane podstawowe"">                
                <element name=""nazwa"" label=""Nazwa"" required=""1""/> 
                <element name=""symbol"" label=""Symbol"" newrow=""0"" width=""100""/>
		        <element name=""nip"" label=""NIP"" required=""1"" validationtype=""NIP""/>
		        </grupa>
                <grupa name=""daneadresowe"" label=""Dane adresowe"">                
                <element name=""ulica"" label=""Adres""/>
                <element name=""kodpocztowy"" label=""Kod"" width=""60""/>
                <element name=""miejscowosc"" label=""Miejscowość"" newrow=""0""/>
                <element name=""kraj"" label=""Kraj"" required=""1"" newrow=""0""/>
                <element name=""adreskorespondencyjny"" label=""Inny adres korespondencyjny""/>
                </grupa>
                <grupa name=""adreskorespondencyjny"" label=""Adres korespondencyjny"">
                <element name=""knazwa"" label=""Nazwa"" required=""1""/>
                <element name=""kulica"" label=""Adres"" required=""1""/>
                <element name=""kkodpocztowy"" label=""Kod"" required=""1"" width=""60""/>
                <element name=""kmiejscowosc"" label=""Miejscowość"" required=""1"" newrow=""0""/>
                <element name=""kkraj"" label=""Kraj"" required=""1"" newrow=""0""/>
                </grupa>
                <grupa name=""danekontaktowe"" label=""Dane kontaktowe"">                                
                <element name=""telefonkomorkowy"" label=""Tel.kom."" mask=""+00 000 000 000""/>
                <element name=""telefon"" label=""Telefon"" newrow=""0""/>                
                <element name=""email"" label=""E-mail"" validationtype=""EMAIL""/>                
                <element name=""jezyk"" label=""Język"" required=""1"" newrow=""0"" alt=""Język kontaktu""/>
                <element name=""osobakontaktowa"" label=""Osoba kontaktowa""/>
                <element name=""uwagi"" label=""Uwagi""/>
                </grupa>       
                <grupa name=""terminyplatnosci"" label=""Płatności""/>          
                <grupa name=""zgody"" label=""Zgody"">                
                <element name=""zgody""/>                
                <element name=""powiadomieniaemail"" label=""Powiadomienia e-mail""/>		        
                </grupa>
                </rodzaj>
                </xml>";
    }

    /// <summary>
    /// Rebuilds Groups from one rodzaj element. Each grupa becomes a FormGroup and each element a
    /// FormElement, with newrow and visible defaulting to true and validationstatus to ERROR. Names
    /// collected in added make each field appear once per call: the first occurrence in document
    /// order wins, and later ones, even in other groups, are skipped silently.
    /// </summary>
    public override void LoadFromXML(XElement rootElement)
    {
      try
      {
        List<string> added = new List<string>();
        // Groups is replaced, not appended to, so switching kinds through SetRodzaj discards the
        // previous kind's groups.
        Groups = new List<FormGroup>();
        foreach (var grupaElem in rootElement.Elements("grupa"))
        {
          var grupa = new FormGroup();
          grupa.GroupName = GetStringAttr(grupaElem, "name", null).ToLower();
          grupa.Label = GetStringAttr(grupaElem, "label");
          grupa.AllowColapse = GetBoolAttr(grupaElem, "allowcollapse");
          grupa.Expanded = GetBoolAttr(grupaElem, "expanded");
          grupa.Visible = GetBoolAttr(grupaElem, "visible", true);
          foreach (var element in grupaElem.Elements("element"))
          {
            // The zgody placeholder adds a checkbox for each consent not yet added. Label, alt and
            // required come from the consent, while the placeholder's newrow, width, height, hint,
            // visible and validation attributes apply to all of them. Example: with consents 1 and
            // 3 and an explicit zgoda1 earlier in the block, only zgoda3 is added here.
            if (GetStringAttr(element, "name", null).ToLower() == "zgody")
            {
              foreach (var zgoda in Zgoda.Zgody)
              {
                if (!added.Contains("zgoda" + zgoda.Id))
                {
                  var e = new FormElement();
                  e.Name = "zgoda" + zgoda.Id;
                  if (!FieldTypes.ContainsKey(e.Name))
                    throw new iKsorisException(string.Format("Nieznane pole {0}", e.Name));
                  e.Typ = FieldTypes[e.Name];
                  e.Label = zgoda.Nazwa;
                  e.NewRow = GetBoolAttr(element, "newrow", true);
                  e.Width = GetIntAttr(element, "width");
                  e.Height = GetIntAttr(element, "height");
                  e.Hint = GetStringAttr(element, "hint");
                  e.Alt = zgoda.Tresc;
                  e.Visible = GetBoolAttr(element, "visible", true);
                  e.ValidationType = GetStringAttr(element, "validationtype");
                  e.ValidationStatus = GetIntAttr(element, "validationstatus", (int)FormElementValidationStatus.ERROR);
                  e.Required = zgoda.Wymagana;
                  grupa.AddElement(e);
                  added.Add(e.Name);
                }
              }
            }
            else
            {
              var e = new FormElement();
              // GetFieldName lowercases the name and turns the consent aliases into zgoda{Id}
              // keys.
              e.Name = GetFieldName(GetStringAttr(element, "name", null));
              if (!FieldTypes.ContainsKey(e.Name) && !e.Name.StartsWith("zgoda")) //zgoda1,2,3 traktowane jest specjalnie!
                throw new iKsorisException(string.Format("Nieznane pole {0}", e.Name));
              if (!added.Contains(e.Name))
              {
                Zgoda z = null;
                // An explicit zgodaN element is kept only when the text after "zgoda" parses as an
                // integer matching a consent. For example, zgoda7 with no consent 7, or zgodaabc,
                // is dropped without error. Its own label and alt override the consent's Nazwa and
                // Tresc, and required comes from the attribute rather than the consent.
                if (e.Name.StartsWith("zgoda"))
                {
                  int idZgody = 0;
                  if (int.TryParse(e.Name.Substring(5), out idZgody))
                  {
                    z = Zgoda.Zgody.Where(zz => zz.Id == idZgody).FirstOrDefault();
                    if (z != null)
                    {
                      e.Typ = FieldTypes[e.Name];
                      e.Label = GetStringAttr(element, "label", z == null ? "" : z.Nazwa);
                      e.NewRow = GetBoolAttr(element, "newrow", true);
                      e.Width = GetIntAttr(element, "width");
                      e.Height = GetIntAttr(element, "height");
                      e.Hint = GetStringAttr(element, "hint");
                      e.Mask = GetStringAttr(element, "mask");
                      e.Alt = GetStringAttr(element, "alt", z == null ? "" : z.Tresc);
                      e.Visible = GetBoolAttr(element, "visible", true);
                      e.ValidationType = GetStringAttr(element, "validationtype");
                      e.ValidationStatus = GetIntAttr(element, "validationstatus", (int)FormElementValidationStatus.ERROR);
                      e.Required = GetBoolAttr(element, "required");
                      grupa.AddElement(e);
                      added.Add(e.Name);
                    }
                  }
                }
                else
                {
                  // The key exists here because the check above already threw for any missing name
                  // not starting with zgoda.
                  e.Typ = FieldTypes[e.Name];
                  e.Label = GetStringAttr(element, "label");
                  e.NewRow = GetBoolAttr(element, "newrow", true);
                  e.Width = GetIntAttr(element, "width");
                  e.Height = GetIntAttr(element, "height");
                  e.Hint = GetStringAttr(element, "hint");
                  e.Mask = GetStringAttr(element, "mask");
                  e.Alt = GetStringAttr(element, "alt");
                  e.DefaultValueString = GetStringAttr(element, "defaultvalue");
                  e.Visible = GetBoolAttr(element, "visible", true);
                  e.ValidationType = GetStringAttr(element, "validationtype");
                  e.ValidationStatus = GetIntAttr(element, "validationstatus", (int)FormElementValidationStatus.ERROR);
                  e.Required = GetBoolAttr(element, "required");
                  grupa.AddElement(e);
                  added.Add(e.Name);
                  if (GetStringAttr(element, "defaultvalue") != "" && e.Typ == ElementTypeEnum.COMBOMULTI)
                  {
                    string[] odpowiedzi = GetStringAttr(element, "defaultvalue").Trim().Split(',');
                    List<int> defs = new List<int>();
                    foreach (var o in odpowiedzi)
                    {
                      int tmp;
                      if (int.TryParse(o, out tmp))
                        defs.Add(tmp);
                    }
                  }
                }
              }
            }
          }
          // A group is passed to AddGroup even when it has no elements, as with the empty
          // terminyplatnosci group in DefaultXML.
          AddGroup(grupa);
        }
      }
      catch (Exception exc)
      {
        // Every failure in the loop, the unknown-field errors included, reaches callers as an
        // ERROR-type iKsorisException whose detail is the inner message.
        throw new iKsorisException("Błąd w ustawieniach XML", exc.Message, exc) { Typ = iKsorisException.iKsorisExceptionType.ERROR };
      }
    }

    /// <summary>
    /// Maps a layout element name to its FieldTypes key. Example: "ZgodaRegulamin" becomes "zgoda"
    /// followed by the integer value of Zgoda.ZgodaEnum.REGULAMIN, and "Nazwa" becomes "nazwa".
    /// </summary>
    public override string GetFieldName(string xmlName)
    {
      switch (xmlName.ToLower())
      {
        case "zgoda1":
          return "zgoda1";
        case "zgoda2":
          return "zgoda2";
        case "zgoda3":
          return "zgoda3";
        case "zgodaregulamin":
          return "zgoda" + (int)Zgoda.ZgodaEnum.REGULAMIN;
        case "zgodapolityka":
          return "zgoda" + (int)Zgoda.ZgodaEnum.POLITYKA_PRYWATNOSCI;
        case "zgodanewsletter":
          return "zgoda" + (int)Zgoda.ZgodaEnum.NEWSLETTER;
        default:
          return xmlName.ToLower();
      }
    }

    /// <summary>
    /// Selects the layout for one contractor kind. The id is compared as text with each rodzaj id
    /// attribute; when no block matches, only _Rodzaj changes and the earlier groups stay.
    /// </summary>
    public void SetRodzaj(int idRodzaju)
    {
      _Rodzaj = idRodzaju;

      XElement rxml = UstawieniaAkcji.Root.Elements("rodzaj").Where(r => r.Attribute("id").Value == idRodzaju.ToString()).FirstOrDefault();
      if (rxml != null)
      {
        // LoadFromXML replaces Groups, so the selector group has to be inserted after this call or
        // it would be lost.
        LoadFromXML(rxml);

        // Required combo named rodzaj, built here rather than from the XML layout and not
        // registered in FieldTypes.
        FormGroup grupaRodzaj = new FormGroup();
        grupaRodzaj.GroupName = "rodzaj";
        grupaRodzaj.Label = "Rodzaj";
        grupaRodzaj.Parent = this;

        FormElement elRodzaj = new FormElement();
        elRodzaj.Name = "rodzaj";
        elRodzaj.Label = "Rodzaj";
        elRodzaj.Parent = grupaRodzaj;
        elRodzaj.Required = true;
        elRodzaj.Typ = ElementTypeEnum.COMBO;
        grupaRodzaj.AddElement(elRodzaj);

        // Index 0 puts the kind selector ahead of every layout group.
        Groups.Insert(0, grupaRodzaj);

        // Generate runs only once the selector group is already in Groups.
        Generate();
      }
    }
  }
}
