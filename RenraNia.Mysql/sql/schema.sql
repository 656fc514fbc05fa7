-- The point-of-sale tables that ClMySql reads, with only the columns its queries name.
CREATE TABLE IF NOT EXISTS SaleAll (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    BonId INT NOT NULL,
    TerminalId INT NOT NULL,
    datotid DATETIME NOT NULL,
    GuId VARCHAR(64) NOT NULL
);

CREATE TABLE IF NOT EXISTS saleslinesall (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    SaleId INT NOT NULL,
    price DECIMAL(12,2) NOT NULL,
    rabat DECIMAL(12,2) NOT NULL,
    tax DECIMAL(5,2) NOT NULL,
    GuId VARCHAR(64) NULL,
    Antal INT NOT NULL,
    barcode VARCHAR(50) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    GrId INT NOT NULL
);

CREATE TABLE IF NOT EXISTS gruppe (
    ID INT PRIMARY KEY,
    description VARCHAR(100) NOT NULL
);
