using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace AlraRel.iKSORIS.Common.PIU.BenefitKasa.New
{
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name="benefit-kasaSOAP", Namespace="iksoris.benefit.kasa")]
    public class benefitkasa : SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback polaczenieTestOperationCompleted;
        private System.Threading.SendOrPostCallback miejsceNumerowaneZablokujDlaTerminuOperationCompleted;
        private System.Threading.SendOrPostCallback voucherSprawdzOperationCompleted;
        private System.Threading.SendOrPostCallback miejsceNienumerowaneZablokujDlaTerminuOperationCompleted;
        private System.Threading.SendOrPostCallback koszykZrealizujOperationCompleted;
        private System.Threading.SendOrPostCallback koszykWyczyscOperationCompleted;

        public benefitkasa() {
            this.Url = "https://webservice.ticketpartner-dev.example/benefit/kasa";
        }

        public event polaczenieTestCompletedEventHandler polaczenieTestCompleted;

        public event miejsceNumerowaneZablokujDlaTerminuCompletedEventHandler miejsceNumerowaneZablokujDlaTerminuCompleted;

        public event voucherSprawdzCompletedEventHandler voucherSprawdzCompleted;

        public event miejsceNienumerowaneZablokujDlaTerminuCompletedEventHandler miejsceNienumerowaneZablokujDlaTerminuCompleted;

        public event koszykZrealizujCompletedEventHandler koszykZrealizujCompleted;

        public event koszykWyczyscCompletedEventHandler koszykWyczyscCompleted;

        [SoapDocumentMethodAttribute("https://webservice.ticketpartner-dev.example/benefit/kasa/polaczenieTest", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik polaczenieTest([XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Autoryzacja autoryzacja, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out int id_partnera, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out string dane_kontaktowe, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out string komunikat) {
            object[] results = this.Invoke("polaczenieTest", new object[] {
                        autoryzacja});
            id_partnera = ((int)(results[1]));
            dane_kontaktowe = ((string)(results[2]));
            komunikat = ((string)(results[3]));
            return ((Wynik)(results[0]));
        }

        public System.IAsyncResult BeginpolaczenieTest(Autoryzacja autoryzacja, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("polaczenieTest", new object[] {
                        autoryzacja}, callback, asyncState);
        }

        public Wynik EndpolaczenieTest(System.IAsyncResult asyncResult, out int id_partnera, out string dane_kontaktowe, out string komunikat) {
            object[] results = this.EndInvoke(asyncResult);
            id_partnera = ((int)(results[1]));
            dane_kontaktowe = ((string)(results[2]));
            komunikat = ((string)(results[3]));
            return ((Wynik)(results[0]));
        }

        public void polaczenieTestAsync(Autoryzacja autoryzacja) {
            this.polaczenieTestAsync(autoryzacja, null);
        }

        public void polaczenieTestAsync(Autoryzacja autoryzacja, object userState) {
            if ((this.polaczenieTestOperationCompleted == null)) {
                this.polaczenieTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnpolaczenieTestOperationCompleted);
            }
            this.InvokeAsync("polaczenieTest", new object[] {
                        autoryzacja}, this.polaczenieTestOperationCompleted, userState);
        }

        private void OnpolaczenieTestOperationCompleted(object arg) {
            if ((this.polaczenieTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.polaczenieTestCompleted(this, new polaczenieTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethodAttribute("https://webservice.ticketpartner-dev.example/benefit/kasa/miejsceNumerowaneZablokujDlaTerminu", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik miejsceNumerowaneZablokujDlaTerminu([XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Autoryzacja autoryzacja, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string sesja, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_terminu, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_wizualizacji, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_miejsca, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_grupymiejsc, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_pozycjicennika, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int ilosc) {
            object[] results = this.Invoke("miejsceNumerowaneZablokujDlaTerminu", new object[] {
                        autoryzacja,
                        sesja,
                        id_terminu,
                        id_wizualizacji,
                        id_miejsca,
                        id_grupymiejsc,
                        id_pozycjicennika,
                        ilosc});
            return ((Wynik)(results[0]));
        }

        public System.IAsyncResult BeginmiejsceNumerowaneZablokujDlaTerminu(Autoryzacja autoryzacja, string sesja, int id_terminu, int id_wizualizacji, int id_miejsca, int id_grupymiejsc, int id_pozycjicennika, int ilosc, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("miejsceNumerowaneZablokujDlaTerminu", new object[] {
                        autoryzacja,
                        sesja,
                        id_terminu,
                        id_wizualizacji,
                        id_miejsca,
                        id_grupymiejsc,
                        id_pozycjicennika,
                        ilosc}, callback, asyncState);
        }

        public Wynik EndmiejsceNumerowaneZablokujDlaTerminu(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Wynik)(results[0]));
        }

        public void miejsceNumerowaneZablokujDlaTerminuAsync(Autoryzacja autoryzacja, string sesja, int id_terminu, int id_wizualizacji, int id_miejsca, int id_grupymiejsc, int id_pozycjicennika, int ilosc) {
            this.miejsceNumerowaneZablokujDlaTerminuAsync(autoryzacja, sesja, id_terminu, id_wizualizacji, id_miejsca, id_grupymiejsc, id_pozycjicennika, ilosc, null);
        }

        public void miejsceNumerowaneZablokujDlaTerminuAsync(Autoryzacja autoryzacja, string sesja, int id_terminu, int id_wizualizacji, int id_miejsca, int id_grupymiejsc, int id_pozycjicennika, int ilosc, object userState) {
            if ((this.miejsceNumerowaneZablokujDlaTerminuOperationCompleted == null)) {
                this.miejsceNumerowaneZablokujDlaTerminuOperationCompleted = new System.Threading.SendOrPostCallback(this.OnmiejsceNumerowaneZablokujDlaTerminuOperationCompleted);
            }
            this.InvokeAsync("miejsceNumerowaneZablokujDlaTerminu", new object[] {
                        autoryzacja,
                        sesja,
                        id_terminu,
                        id_wizualizacji,
                        id_miejsca,
                        id_grupymiejsc,
                        id_pozycjicennika,
                        ilosc}, this.miejsceNumerowaneZablokujDlaTerminuOperationCompleted, userState);
        }

        private void OnmiejsceNumerowaneZablokujDlaTerminuOperationCompleted(object arg) {
            if ((this.miejsceNumerowaneZablokujDlaTerminuCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.miejsceNumerowaneZablokujDlaTerminuCompleted(this, new miejsceNumerowaneZablokujDlaTerminuCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethodAttribute("https://webservice.ticketpartner-dev.example/benefit/kasa/voucherSprawdz", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik voucherSprawdz([XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Autoryzacja autoryzacja, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string sesja, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_terminu, [XmlElement("kody", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] KodVoucher[] kody, [XmlElement("vouchery", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out Voucher[] vouchery) {
            object[] results = this.Invoke("voucherSprawdz", new object[] {
                        autoryzacja,
                        sesja,
                        id_terminu,
                        kody});
            vouchery = ((Voucher[])(results[1]));
            return ((Wynik)(results[0]));
        }

        public System.IAsyncResult BeginvoucherSprawdz(Autoryzacja autoryzacja, string sesja, int id_terminu, KodVoucher[] kody, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("voucherSprawdz", new object[] {
                        autoryzacja,
                        sesja,
                        id_terminu,
                        kody}, callback, asyncState);
        }

        public Wynik EndvoucherSprawdz(System.IAsyncResult asyncResult, out Voucher[] vouchery) {
            object[] results = this.EndInvoke(asyncResult);
            vouchery = ((Voucher[])(results[1]));
            return ((Wynik)(results[0]));
        }

        public void voucherSprawdzAsync(Autoryzacja autoryzacja, string sesja, int id_terminu, KodVoucher[] kody) {
            this.voucherSprawdzAsync(autoryzacja, sesja, id_terminu, kody, null);
        }

        public void voucherSprawdzAsync(Autoryzacja autoryzacja, string sesja, int id_terminu, KodVoucher[] kody, object userState) {
            if ((this.voucherSprawdzOperationCompleted == null)) {
                this.voucherSprawdzOperationCompleted = new System.Threading.SendOrPostCallback(this.OnvoucherSprawdzOperationCompleted);
            }
            this.InvokeAsync("voucherSprawdz", new object[] {
                        autoryzacja,
                        sesja,
                        id_terminu,
                        kody}, this.voucherSprawdzOperationCompleted, userState);
        }

        private void OnvoucherSprawdzOperationCompleted(object arg) {
            if ((this.voucherSprawdzCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.voucherSprawdzCompleted(this, new voucherSprawdzCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethodAttribute("https://webservice.ticketpartner-dev.example/benefit/kasa/miejsceNienumerowaneZablokujDlaTerminu", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik miejsceNienumerowaneZablokujDlaTerminu([XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Autoryzacja autoryzacja, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string sesja, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_terminu, [XmlElement("miejsca", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] MiejsceNienumerowane[] miejsca) {
            object[] results = this.Invoke("miejsceNienumerowaneZablokujDlaTerminu", new object[] {
                        autoryzacja,
                        sesja,
                        id_terminu,
                        miejsca});
            return ((Wynik)(results[0]));
        }

        public System.IAsyncResult BeginmiejsceNienumerowaneZablokujDlaTerminu(Autoryzacja autoryzacja, string sesja, int id_terminu, MiejsceNienumerowane[] miejsca, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("miejsceNienumerowaneZablokujDlaTerminu", new object[] {
                        autoryzacja,
                        sesja,
                        id_terminu,
                        miejsca}, callback, asyncState);
        }

        public Wynik EndmiejsceNienumerowaneZablokujDlaTerminu(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Wynik)(results[0]));
        }

        public void miejsceNienumerowaneZablokujDlaTerminuAsync(Autoryzacja autoryzacja, string sesja, int id_terminu, MiejsceNienumerowane[] miejsca) {
            this.miejsceNienumerowaneZablokujDlaTerminuAsync(autoryzacja, sesja, id_terminu, miejsca, null);
        }

        public void miejsceNienumerowaneZablokujDlaTerminuAsync(Autoryzacja autoryzacja, string sesja, int id_terminu, MiejsceNienumerowane[] miejsca, object userState) {
            if ((this.miejsceNienumerowaneZablokujDlaTerminuOperationCompleted == null)) {
                this.miejsceNienumerowaneZablokujDlaTerminuOperationCompleted = new System.Threading.SendOrPostCallback(this.OnmiejsceNienumerowaneZablokujDlaTerminuOperationCompleted);
            }
            this.InvokeAsync("miejsceNienumerowaneZablokujDlaTerminu", new object[] {
                        autoryzacja,
                        sesja,
                        id_terminu,
                        miejsca}, this.miejsceNienumerowaneZablokujDlaTerminuOperationCompleted, userState);
        }

        private void OnmiejsceNienumerowaneZablokujDlaTerminuOperationCompleted(object arg) {
            if ((this.miejsceNienumerowaneZablokujDlaTerminuCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.miejsceNienumerowaneZablokujDlaTerminuCompleted(this, new miejsceNienumerowaneZablokujDlaTerminuCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethodAttribute("https://webservice.ticketpartner-dev.example/benefit/kasa/koszykZrealizuj", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik koszykZrealizuj([XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Autoryzacja autoryzacja, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string sesja, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string uzytkownik_imie, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string uzytkownik_nazwisko, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string uzytkownik_email, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string uzytkownik_telefonkom, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] bool uzytkownik_zgoda1, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] bool uzytkownik_zgoda2, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] bool uzytkownik_zgoda3, [XmlElement("miejsca", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] MiejsceZKodamiVoucherow[] miejsca, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out string identyfikator, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out string identyfikator_zewnetrzny) {
            object[] results = this.Invoke("koszykZrealizuj", new object[] {
                        autoryzacja,
                        sesja,
                        uzytkownik_imie,
                        uzytkownik_nazwisko,
                        uzytkownik_email,
                        uzytkownik_telefonkom,
                        uzytkownik_zgoda1,
                        uzytkownik_zgoda2,
                        uzytkownik_zgoda3,
                        miejsca});
            identyfikator = ((string)(results[1]));
            identyfikator_zewnetrzny = ((string)(results[2]));
            return ((Wynik)(results[0]));
        }

        public System.IAsyncResult BeginkoszykZrealizuj(Autoryzacja autoryzacja, string sesja, string uzytkownik_imie, string uzytkownik_nazwisko, string uzytkownik_email, string uzytkownik_telefonkom, bool uzytkownik_zgoda1, bool uzytkownik_zgoda2, bool uzytkownik_zgoda3, MiejsceZKodamiVoucherow[] miejsca, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("koszykZrealizuj", new object[] {
                        autoryzacja,
                        sesja,
                        uzytkownik_imie,
                        uzytkownik_nazwisko,
                        uzytkownik_email,
                        uzytkownik_telefonkom,
                        uzytkownik_zgoda1,
                        uzytkownik_zgoda2,
                        uzytkownik_zgoda3,
                        miejsca}, callback, asyncState);
        }

        public Wynik EndkoszykZrealizuj(System.IAsyncResult asyncResult, out string identyfikator, out string identyfikator_zewnetrzny) {
            object[] results = this.EndInvoke(asyncResult);
            identyfikator = ((string)(results[1]));
            identyfikator_zewnetrzny = ((string)(results[2]));
            return ((Wynik)(results[0]));
        }

        public void koszykZrealizujAsync(Autoryzacja autoryzacja, string sesja, string uzytkownik_imie, string uzytkownik_nazwisko, string uzytkownik_email, string uzytkownik_telefonkom, bool uzytkownik_zgoda1, bool uzytkownik_zgoda2, bool uzytkownik_zgoda3, MiejsceZKodamiVoucherow[] miejsca) {
            this.koszykZrealizujAsync(autoryzacja, sesja, uzytkownik_imie, uzytkownik_nazwisko, uzytkownik_email, uzytkownik_telefonkom, uzytkownik_zgoda1, uzytkownik_zgoda2, uzytkownik_zgoda3, miejsca, null);
        }

        public void koszykZrealizujAsync(Autoryzacja autoryzacja, string sesja, string uzytkownik_imie, string uzytkownik_nazwisko, string uzytkownik_email, string uzytkownik_telefonkom, bool uzytkownik_zgoda1, bool uzytkownik_zgoda2, bool uzytkownik_zgoda3, MiejsceZKodamiVoucherow[] miejsca, object userState) {
            if ((this.koszykZrealizujOperationCompleted == null)) {
                this.koszykZrealizujOperationCompleted = new System.Threading.SendOrPostCallback(this.OnkoszykZrealizujOperationCompleted);
            }
            this.InvokeAsync("koszykZrealizuj", new object[] {
                        autoryzacja,
                        sesja,
                        uzytkownik_imie,
                        uzytkownik_nazwisko,
                        uzytkownik_email,
                        uzytkownik_telefonkom,
                        uzytkownik_zgoda1,
                        uzytkownik_zgoda2,
                        uzytkownik_zgoda3,
                        miejsca}, this.koszykZrealizujOperationCompleted, userState);
        }

        private void OnkoszykZrealizujOperationCompleted(object arg) {
            if ((this.koszykZrealizujCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.koszykZrealizujCompleted(this, new koszykZrealizujCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethodAttribute("https://webservice.ticketpartner-dev.example/benefit/kasa/koszykWyczysc", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik koszykWyczysc([XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Autoryzacja autoryzacja, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string sesja) {
            object[] results = this.Invoke("koszykWyczysc", new object[] {
                        autoryzacja,
                        sesja});
            return ((Wynik)(results[0]));
        }

        public System.IAsyncResult BeginkoszykWyczysc(Autoryzacja autoryzacja, string sesja, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("koszykWyczysc", new object[] {
                        autoryzacja,
                        sesja}, callback, asyncState);
        }

        public Wynik EndkoszykWyczysc(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Wynik)(results[0]));
        }

        public void koszykWyczyscAsync(Autoryzacja autoryzacja, string sesja) {
            this.koszykWyczyscAsync(autoryzacja, sesja, null);
        }

        public void koszykWyczyscAsync(Autoryzacja autoryzacja, string sesja, object userState) {
            if ((this.koszykWyczyscOperationCompleted == null)) {
                this.koszykWyczyscOperationCompleted = new System.Threading.SendOrPostCallback(this.OnkoszykWyczyscOperationCompleted);
            }
            this.InvokeAsync("koszykWyczysc", new object[] {
                        autoryzacja,
                        sesja}, this.koszykWyczyscOperationCompleted, userState);
        }

        private void OnkoszykWyczyscOperationCompleted(object arg) {
            if ((this.koszykWyczyscCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.koszykWyczyscCompleted(this, new koszykWyczyscCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="iksoris.benefit.kasa")]
    public class Autoryzacja {
        
        private string identyfikatorField;
        
        private string kluczField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string identyfikator {
            get {
                return this.identyfikatorField;
            }
            set {
                this.identyfikatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string klucz {
            get {
                return this.kluczField;
            }
            set {
                this.kluczField = value;
            }
        }
    }
}
