/*
 * Declares the WCF contract for checking the connection, reading QSL records filtered by sent flag
 * and route as a Log or ADIF text, and adding or changing QSOs.
 */
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using System.ServiceModel;
namespace GalvoTra.WCF
{
    [ServiceContract]
    public interface IWCFService
    {
        [OperationContract]
        bool ConnectionTest();
        [OperationContract]
        Log GetQslList(string qslSent, string qslSentVia, int start, int count);
        [OperationContract]
        string GetQslAdif(string qslSent, string qslSentVia, int start, int count);
        [OperationContract]
        bool UpdateQSO(string adif);
        /// <summary>
        /// Unlike AddQSO and UpdateQSO, names the QSO by its numeric id instead of ADIF text.
        /// </summary>
        [OperationContract]
        bool EditQSO(long qsoId);
        [OperationContract]
        bool AddQSO(string adif);
    }
}
