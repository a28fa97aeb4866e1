namespace AlraRel.iKSORIS.Common.PIU.BenefitKasa.Old {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="benefit-kasaSOAP", Namespace="iksoris.benefit.kasa")]
    public class benefitkasa : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback polaczenieTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback miejsceNumerowaneZablokujDlaTerminuOperationCompleted;
        
        private System.Threading.SendOrPostCallback voucherSprawdzOperationCompleted;
        
        private System.Threading.SendOrPostCallback miejsceNienumerowaneZablokujDlaTerminuOperationCompleted;
        
        private System.Threading.SendOrPostCallback koszykZrealizujOperationCompleted;
        
        private System.Threading.SendOrPostCallback koszykWyczyscOperationCompleted;
        
        public benefitkasa() {
            this.Url = "http://192.168.0.3/webservice/proxy/benefitkasa/";
        }
        
        public event polaczenieTestCompletedEventHandler polaczenieTestCompleted;
        
        public event miejsceNumerowaneZablokujDlaTerminuCompletedEventHandler miejsceNumerowaneZablokujDlaTerminuCompleted;
        
        public event voucherSprawdzCompletedEventHandler voucherSprawdzCompleted;
        
        public event miejsceNienumerowaneZablokujDlaTerminuCompletedEventHandler miejsceNienumerowaneZablokujDlaTerminuCompleted;
        
        public event koszykZrealizujCompletedEventHandler koszykZrealizujCompleted;
        
        public event koszykWyczyscCompletedEventHandler koszykWyczyscCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("iksoris.benefit.kasa/polaczenieTest", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik polaczenieTest([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Partner partner, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out int id_partnera, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out string dane_kontaktowe, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out string komunikat) {
            object[] results = this.Invoke("polaczenieTest", new object[] {
                        partner});
            id_partnera = ((int)(results[1]));
            dane_kontaktowe = ((string)(results[2]));
            komunikat = ((string)(results[3]));
            return ((Wynik)(results[0]));
        }
        
        public System.IAsyncResult BeginpolaczenieTest(Partner partner, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("polaczenieTest", new object[] {
                        partner}, callback, asyncState);
        }
        
        public Wynik EndpolaczenieTest(System.IAsyncResult asyncResult, out int id_partnera, out string dane_kontaktowe, out string komunikat) {
            object[] results = this.EndInvoke(asyncResult);
            id_partnera = ((int)(results[1]));
            dane_kontaktowe = ((string)(results[2]));
            komunikat = ((string)(results[3]));
            return ((Wynik)(results[0]));
        }
        
        public void polaczenieTestAsync(Partner partner) {
            this.polaczenieTestAsync(partner, null);
        }
        
        public void polaczenieTestAsync(Partner partner, object userState) {
            if ((this.polaczenieTestOperationCompleted == null)) {
                this.polaczenieTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnpolaczenieTestOperationCompleted);
            }
            this.InvokeAsync("polaczenieTest", new object[] {
                        partner}, this.polaczenieTestOperationCompleted, userState);
        }
        
        private void OnpolaczenieTestOperationCompleted(object arg) {
            if ((this.polaczenieTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.polaczenieTestCompleted(this, new polaczenieTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("iksoris.benefit.kasa/miejsceNumerowaneZablokujDlaTerminu", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik miejsceNumerowaneZablokujDlaTerminu([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Partner partner, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string sesja, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_terminu, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_wizualizacji, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_miejsca, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_grupymiejsc, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_pozycjicennika, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int ilosc) {
            object[] results = this.Invoke("miejsceNumerowaneZablokujDlaTerminu", new object[] {
                        partner,
                        sesja,
                        id_terminu,
                        id_wizualizacji,
                        id_miejsca,
                        id_grupymiejsc,
                        id_pozycjicennika,
                        ilosc});
            return ((Wynik)(results[0]));
        }
        
        public System.IAsyncResult BeginmiejsceNumerowaneZablokujDlaTerminu(Partner partner, string sesja, int id_terminu, int id_wizualizacji, int id_miejsca, int id_grupymiejsc, int id_pozycjicennika, int ilosc, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("miejsceNumerowaneZablokujDlaTerminu", new object[] {
                        partner,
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
        
        public void miejsceNumerowaneZablokujDlaTerminuAsync(Partner partner, string sesja, int id_terminu, int id_wizualizacji, int id_miejsca, int id_grupymiejsc, int id_pozycjicennika, int ilosc) {
            this.miejsceNumerowaneZablokujDlaTerminuAsync(partner, sesja, id_terminu, id_wizualizacji, id_miejsca, id_grupymiejsc, id_pozycjicennika, ilosc, null);
        }
        
        public void miejsceNumerowaneZablokujDlaTerminuAsync(Partner partner, string sesja, int id_terminu, int id_wizualizacji, int id_miejsca, int id_grupymiejsc, int id_pozycjicennika, int ilosc, object userState) {
            if ((this.miejsceNumerowaneZablokujDlaTerminuOperationCompleted == null)) {
                this.miejsceNumerowaneZablokujDlaTerminuOperationCompleted = new System.Threading.SendOrPostCallback(this.OnmiejsceNumerowaneZablokujDlaTerminuOperationCompleted);
            }
            this.InvokeAsync("miejsceNumerowaneZablokujDlaTerminu", new object[] {
                        partner,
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("iksoris.benefit.kasa/voucherSprawdz", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik voucherSprawdz([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Partner partner, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string sesja, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_terminu, [System.Xml.Serialization.XmlElementAttribute("kody", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] KodVoucher[] kody, [System.Xml.Serialization.XmlElementAttribute("vouchery", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out Voucher[] vouchery) {
            object[] results = this.Invoke("voucherSprawdz", new object[] {
                        partner,
                        sesja,
                        id_terminu,
                        kody});
            vouchery = ((Voucher[])(results[1]));
            return ((Wynik)(results[0]));
        }
        
        public System.IAsyncResult BeginvoucherSprawdz(Partner partner, string sesja, int id_terminu, KodVoucher[] kody, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("voucherSprawdz", new object[] {
                        partner,
                        sesja,
                        id_terminu,
                        kody}, callback, asyncState);
        }
        
        public Wynik EndvoucherSprawdz(System.IAsyncResult asyncResult, out Voucher[] vouchery) {
            object[] results = this.EndInvoke(asyncResult);
            vouchery = ((Voucher[])(results[1]));
            return ((Wynik)(results[0]));
        }
        
        public void voucherSprawdzAsync(Partner partner, string sesja, int id_terminu, KodVoucher[] kody) {
            this.voucherSprawdzAsync(partner, sesja, id_terminu, kody, null);
        }
        
        public void voucherSprawdzAsync(Partner partner, string sesja, int id_terminu, KodVoucher[] kody, object userState) {
            if ((this.voucherSprawdzOperationCompleted == null)) {
                this.voucherSprawdzOperationCompleted = new System.Threading.SendOrPostCallback(this.OnvoucherSprawdzOperationCompleted);
            }
            this.InvokeAsync("voucherSprawdz", new object[] {
                        partner,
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("iksoris.benefit.kasa/miejsceNienumerowaneZablokujDlaTerminu", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik miejsceNienumerowaneZablokujDlaTerminu([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Partner partner, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string sesja, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int id_terminu, [System.Xml.Serialization.XmlElementAttribute("miejsca", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] MiejsceNienumerowane[] miejsca) {
            object[] results = this.Invoke("miejsceNienumerowaneZablokujDlaTerminu", new object[] {
                        partner,
                        sesja,
                        id_terminu,
                        miejsca});
            return ((Wynik)(results[0]));
        }
        
        public System.IAsyncResult BeginmiejsceNienumerowaneZablokujDlaTerminu(Partner partner, string sesja, int id_terminu, MiejsceNienumerowane[] miejsca, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("miejsceNienumerowaneZablokujDlaTerminu", new object[] {
                        partner,
                        sesja,
                        id_terminu,
                        miejsca}, callback, asyncState);
        }
        
        public Wynik EndmiejsceNienumerowaneZablokujDlaTerminu(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Wynik)(results[0]));
        }
        
        public void miejsceNienumerowaneZablokujDlaTerminuAsync(Partner partner, string sesja, int id_terminu, MiejsceNienumerowane[] miejsca) {
            this.miejsceNienumerowaneZablokujDlaTerminuAsync(partner, sesja, id_terminu, miejsca, null);
        }
        
        public void miejsceNienumerowaneZablokujDlaTerminuAsync(Partner partner, string sesja, int id_terminu, MiejsceNienumerowane[] miejsca, object userState) {
            if ((this.miejsceNienumerowaneZablokujDlaTerminuOperationCompleted == null)) {
                this.miejsceNienumerowaneZablokujDlaTerminuOperationCompleted = new System.Threading.SendOrPostCallback(this.OnmiejsceNienumerowaneZablokujDlaTerminuOperationCompleted);
            }
            this.InvokeAsync("miejsceNienumerowaneZablokujDlaTerminu", new object[] {
                        partner,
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("iksoris.benefit.kasa/koszykZrealizuj", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik koszykZrealizuj([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Partner partner, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string sesja, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string uzytkownik_imie, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string uzytkownik_nazwisko, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string uzytkownik_email, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string uzytkownik_telefonkom, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] bool uzytkownik_zgoda1, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] bool uzytkownik_zgoda2, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] bool uzytkownik_zgoda3, [System.Xml.Serialization.XmlElementAttribute("miejsca", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] MiejsceZKodamiVoucherow[] miejsca, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out string identyfikator, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out string identyfikator_zewnetrzny) {
            object[] results = this.Invoke("koszykZrealizuj", new object[] {
                        partner,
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
        
        public System.IAsyncResult BeginkoszykZrealizuj(Partner partner, string sesja, string uzytkownik_imie, string uzytkownik_nazwisko, string uzytkownik_email, string uzytkownik_telefonkom, bool uzytkownik_zgoda1, bool uzytkownik_zgoda2, bool uzytkownik_zgoda3, MiejsceZKodamiVoucherow[] miejsca, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("koszykZrealizuj", new object[] {
                        partner,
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
        
        public void koszykZrealizujAsync(Partner partner, string sesja, string uzytkownik_imie, string uzytkownik_nazwisko, string uzytkownik_email, string uzytkownik_telefonkom, bool uzytkownik_zgoda1, bool uzytkownik_zgoda2, bool uzytkownik_zgoda3, MiejsceZKodamiVoucherow[] miejsca) {
            this.koszykZrealizujAsync(partner, sesja, uzytkownik_imie, uzytkownik_nazwisko, uzytkownik_email, uzytkownik_telefonkom, uzytkownik_zgoda1, uzytkownik_zgoda2, uzytkownik_zgoda3, miejsca, null);
        }
        
        public void koszykZrealizujAsync(Partner partner, string sesja, string uzytkownik_imie, string uzytkownik_nazwisko, string uzytkownik_email, string uzytkownik_telefonkom, bool uzytkownik_zgoda1, bool uzytkownik_zgoda2, bool uzytkownik_zgoda3, MiejsceZKodamiVoucherow[] miejsca, object userState) {
            if ((this.koszykZrealizujOperationCompleted == null)) {
                this.koszykZrealizujOperationCompleted = new System.Threading.SendOrPostCallback(this.OnkoszykZrealizujOperationCompleted);
            }
            this.InvokeAsync("koszykZrealizuj", new object[] {
                        partner,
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("iksoris.benefit.kasa/koszykWyczysc", RequestNamespace="iksoris.benefit.kasa", ResponseNamespace="iksoris.benefit.kasa", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("wynik", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Wynik koszykWyczysc([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] Partner partner, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string sesja) {
            object[] results = this.Invoke("koszykWyczysc", new object[] {
                        partner,
                        sesja});
            return ((Wynik)(results[0]));
        }
        
        public System.IAsyncResult BeginkoszykWyczysc(Partner partner, string sesja, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("koszykWyczysc", new object[] {
                        partner,
                        sesja}, callback, asyncState);
        }
        
        public Wynik EndkoszykWyczysc(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Wynik)(results[0]));
        }
        
        public void koszykWyczyscAsync(Partner partner, string sesja) {
            this.koszykWyczyscAsync(partner, sesja, null);
        }
        
        public void koszykWyczyscAsync(Partner partner, string sesja, object userState) {
            if ((this.koszykWyczyscOperationCompleted == null)) {
                this.koszykWyczyscOperationCompleted = new System.Threading.SendOrPostCallback(this.OnkoszykWyczyscOperationCompleted);
            }
            this.InvokeAsync("koszykWyczysc", new object[] {
                        partner,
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
    public class Partner {
        
        private string loginField;

        private string hasloField;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string login {
            get {
                return this.loginField;
            }
            set {
                this.loginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string haslo {
            get {
                return this.hasloField;
            }
            set {
                this.hasloField = value;
            }
        }
    }
}
