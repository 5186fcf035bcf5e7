/*
 * Pairs a port name with a PltDutPro instance, passing the given serial settings and name to its
 * SetSeriaPara on construction.
 */
namespace DTM
{
    public class Tester
    {
        //===============begin:define data struct==============
        public string uartName;
        public PltDutPro dataPro;
        //===============end:define data struct===============

        public Tester(string strName,UserSetSeria uartPara)
        {
            uartName = strName;
            dataPro = new PltDutPro();
            dataPro.SetSeriaPara(uartPara,strName);
        }
    }
}
