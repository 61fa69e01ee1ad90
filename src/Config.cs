/*
 * Holds plain settings and data records: station and database settings read from XML, and rows
 * from the EOL and Model_Info tables. BarcodeScan builds its connection string from DBConf, skips
 * its PASS check when Config.SkipVerifyResult is set, and fills ModelInfo and LabelData from its
 * two queries.
 */
namespace BumPlate
{
    /// <summary>
    /// Config\Config.xml (XmlSerializer)
    /// </summary>
    public class Config
    {
        public string LineNo { get; set; }
        public bool UseDB { get; set; }
        public string COMMPORT { get; set; }
        public int Baudrate { get; set; }
        /// <summary>
        /// When true, BarcodeScan accepts an EOL record whatever its Result column holds.
        /// </summary>
        public bool SkipVerifyResult { get; set; }
        public bool RePrintEnable { get; set; }
    }

    /// <summary>
    /// Config\db.xml
    /// </summary>
    public class DBConf
    {
        public string IP { get; set; }
        public string UserID { get; set; }
        public string Pwd { get; set; }
        /// <summary>
        /// Used as the database name in BarcodeScan's connection string.
        /// </summary>
        public string RenritecMasterDB { get; set; }
    }

    public class LoginInfo
    {
        public string ID { get; set; }
    }

    /// <summary>
    /// Model_Info 테이블의 한 행
    /// </summary>
    public class ModelInfo
    {
        public string Car { get; set; }
        public string Model { get; set; }
        public string Type { get; set; }
        public string PCBAPartNo { get; set; }
        /// <summary>
        /// Filled from the EOL row, not from Model_Info, and used as the key for the Model_Info
        /// lookup.
        /// </summary>
        public string PartNo { get; set; }
        public string EONo { get; set; }
        public string AlcCode { get; set; }
        public string Code { get; set; }
        public string Model_4M { get; set; }
        public string SpecialInfo { get; set; }
        public string CAN_Version { get; set; }
    }

    /// <summary>
    /// EOL 데이터와 라벨 출력 내용
    /// </summary>
    public class LabelData
    {
        public string LotNo { get; set; }
        public string SerialNo { get; set; }
        public string SwVersion { get; set; }
        public string HwVersion { get; set; }
        public string PCBABarcode { get; set; }
        public string ProcessLabel { get; set; }
        /// <summary>
        /// BarcodeScan does not set QRDataMatrix or QRCodeString. They stay null after a scan.
        /// </summary>
        public string QRDataMatrix { get; set; }
        public string QRCodeString { get; set; }
    }
}
