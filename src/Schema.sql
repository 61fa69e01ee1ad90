-- Plate Assy database (SQL Server). Run in the database named by RenritecMasterDB in Config\db.xml.

-- End-of-line test results, read by BarcodeScan (newest row of a Process_Label).
CREATE TABLE EOL (
    Production_Date DATETIME      NOT NULL,
    Process_Label   NVARCHAR(50)  NOT NULL,
    PCB_Barcode     NVARCHAR(50)  NOT NULL,
    Lot_No          NVARCHAR(20)  NOT NULL,
    Serial_No       NVARCHAR(20)  NOT NULL,
    Part_No         NVARCHAR(20)  NOT NULL,
    SW_Ver          NVARCHAR(20)  NOT NULL,
    HW_Ver          NVARCHAR(20)  NOT NULL,
    Result          NVARCHAR(10)  NOT NULL
);

-- Model data of a part number, read by BarcodeScan.
CREATE TABLE Model_Info (
    Part_No         NVARCHAR(20)  NOT NULL PRIMARY KEY,
    Car             NVARCHAR(20)  NOT NULL,
    Model           NVARCHAR(20)  NOT NULL,
    Type            NVARCHAR(20)  NOT NULL,
    PCB_Part_No     NVARCHAR(20)  NOT NULL,
    EO_No           NVARCHAR(20)  NOT NULL,
    ALC_Code        NVARCHAR(20)  NOT NULL,
    Code            NVARCHAR(20)  NOT NULL,
    Model_4M        NVARCHAR(20)  NOT NULL,
    Special_Info    NVARCHAR(20)  NOT NULL,
    CAN_Version     NVARCHAR(20)  NOT NULL
);

-- Results of this station, written by MainWindow.SaveToDb (one row a PCB_Barcode).
CREATE TABLE Plate_Assy (
    Maker           NVARCHAR(20),
    Worker          NVARCHAR(20),
    Production_Date DATETIME,
    Line_No         NVARCHAR(10),
    Lot_No          NVARCHAR(20),
    Car             NVARCHAR(20),
    PCB_Part_No     NVARCHAR(20),
    Type            NVARCHAR(20),
    Part_No         NVARCHAR(20),
    EO_No           NVARCHAR(20),
    Process_Label   NVARCHAR(50),
    PCB_Barcode     NVARCHAR(50),
    SW_Ver          NVARCHAR(20),
    HW_Ver          NVARCHAR(20),
    QR_Code         NVARCHAR(200),
    QR_Code_String  NVARCHAR(200),
    QR_Scan         NVARCHAR(10),
    Result          NVARCHAR(10),
    Error_Code      NVARCHAR(10),
    JIG_No          NVARCHAR(30)
);
