using System.CodeDom.Compiler;

namespace AlraRel.iKSORIS.Common.PIU.BenefitKasa.Old
{
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void koszykWyczyscCompletedEventHandler(object sender, koszykWyczyscCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void koszykZrealizujCompletedEventHandler(object sender, koszykZrealizujCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void miejsceNienumerowaneZablokujDlaTerminuCompletedEventHandler(object sender, miejsceNienumerowaneZablokujDlaTerminuCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void miejsceNumerowaneZablokujDlaTerminuCompletedEventHandler(object sender, miejsceNumerowaneZablokujDlaTerminuCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void polaczenieTestCompletedEventHandler(object sender, polaczenieTestCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void voucherSprawdzCompletedEventHandler(object sender, voucherSprawdzCompletedEventArgs e);
}
