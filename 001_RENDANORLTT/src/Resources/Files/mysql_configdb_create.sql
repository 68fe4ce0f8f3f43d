-- Configuration database of the LTT (stations, DUTs, test orders, limits, errors, operation modes).
-- The program replaces the database name below with the configured one before it runs this script.
CREATE DATABASE IF NOT EXISTS `LttConfig` DEFAULT CHARACTER SET utf8mb4;
USE `LttConfig`;

CREATE TABLE IF NOT EXISTS `TestStation` (
  `TestStationIndex` INT(11) NOT NULL,
  `DisplayIndex` INT(11) NOT NULL DEFAULT '0',
  `Resource` VARCHAR(100),
  PRIMARY KEY (`TestStationIndex`)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `DutType` (
  `DutTypeId` INT(11) NOT NULL AUTO_INCREMENT,
  `Name` VARCHAR(100),
  `Description` VARCHAR(255),
  PRIMARY KEY (`DutTypeId`)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `TestGroup` (
  `TestGroupId` INT(11) NOT NULL AUTO_INCREMENT,
  `Name` VARCHAR(100),
  `MaxRuntime` INT(11) NOT NULL DEFAULT '0',
  `TccMask` INT(11) NOT NULL DEFAULT '0',
  PRIMARY KEY (`TestGroupId`)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `PowerSupply` (
  `PowerSupplyId` INT(11) NOT NULL,
  `Name` VARCHAR(100),
  PRIMARY KEY (`PowerSupplyId`)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `TempSensor` (
  `TempSensorId` INT(11) NOT NULL,
  `Name` VARCHAR(100),
  PRIMARY KEY (`TempSensorId`)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `Ps2Tg` (
  `PowerSupplyId` INT(11) NOT NULL,
  `TestGroupId` INT(11) NOT NULL,
  PRIMARY KEY (`PowerSupplyId`, `TestGroupId`),
  FOREIGN KEY (`PowerSupplyId`) REFERENCES `PowerSupply` (`PowerSupplyId`) ON UPDATE CASCADE ON DELETE CASCADE,
  FOREIGN KEY (`TestGroupId`) REFERENCES `TestGroup` (`TestGroupId`) ON UPDATE CASCADE ON DELETE CASCADE
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `Ts2Tg` (
  `TempSensorId` INT(11) NOT NULL,
  `TestGroupId` INT(11) NOT NULL,
  PRIMARY KEY (`TempSensorId`, `TestGroupId`),
  FOREIGN KEY (`TempSensorId`) REFERENCES `TempSensor` (`TempSensorId`) ON UPDATE CASCADE ON DELETE CASCADE,
  FOREIGN KEY (`TestGroupId`) REFERENCES `TestGroup` (`TestGroupId`) ON UPDATE CASCADE ON DELETE CASCADE
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `DUT` (
  `DutId` INT(11) NOT NULL AUTO_INCREMENT,
  `Name` VARCHAR(100),
  `DutTypeId` INT(11),
  `TestGroupId` INT(11),
  `TestStationIndex` INT(11),
  PRIMARY KEY (`DutId`),
  FOREIGN KEY (`DutTypeId`) REFERENCES `DutType` (`DutTypeId`) ON UPDATE CASCADE ON DELETE SET NULL,
  FOREIGN KEY (`TestGroupId`) REFERENCES `TestGroup` (`TestGroupId`) ON UPDATE CASCADE ON DELETE SET NULL,
  FOREIGN KEY (`TestStationIndex`) REFERENCES `TestStation` (`TestStationIndex`) ON UPDATE CASCADE ON DELETE SET NULL
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `TestOrder` (
  `OrderId` INT(11) NOT NULL AUTO_INCREMENT,
  `DutId` INT(11) NOT NULL,
  `TestOrderName` VARCHAR(100),
  `QualificationName` VARCHAR(100),
  `CableId` VARCHAR(100),
  `TempChamberId` VARCHAR(100),
  `VibrationAxis` VARCHAR(100),
  `CurrentRuntime` BIGINT(20) NOT NULL DEFAULT '0',
  `ElectricalRuntime` BIGINT(20) NOT NULL DEFAULT '0',
  `Cycles` BIGINT(20) NOT NULL DEFAULT '0',
  `LastTempErrReset` DATETIME,
  `Created` DATETIME,
  `LastStart` DATETIME,
  `LastStop` DATETIME,
  `Active` TINYINT(1) NOT NULL DEFAULT '0',
  PRIMARY KEY (`OrderId`, `DutId`),
  FOREIGN KEY (`DutId`) REFERENCES `DUT` (`DutId`) ON UPDATE CASCADE ON DELETE CASCADE
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `Signal` (
  `SignalId` INT(11) NOT NULL AUTO_INCREMENT,
  `Name` VARCHAR(255),
  `Description` VARCHAR(255),
  `External` TINYINT(1) NOT NULL DEFAULT '0',
  PRIMARY KEY (`SignalId`)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `Signal2DutType` (
  `DutTypeId` INT(11) NOT NULL,
  `SignalId` INT(11) NOT NULL,
  PRIMARY KEY (`DutTypeId`, `SignalId`),
  FOREIGN KEY (`DutTypeId`) REFERENCES `DutType` (`DutTypeId`) ON UPDATE CASCADE ON DELETE CASCADE,
  FOREIGN KEY (`SignalId`) REFERENCES `Signal` (`SignalId`) ON UPDATE CASCADE ON DELETE CASCADE
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `Limit` (
  `LimitId` INT(11) NOT NULL AUTO_INCREMENT,
  `DutTypeId` INT(11) NOT NULL,
  `SignalId` INT(11) NOT NULL,
  `Name` VARCHAR(255),
  `ErrorNumber` INT(11) NOT NULL,
  `NumVal1` DOUBLE,
  `NumVal2` DOUBLE,
  `StringVal` VARCHAR(255),
  `Unit` VARCHAR(50),
  `Type` VARCHAR(50),
  `External` TINYINT(1) NOT NULL DEFAULT '0',
  PRIMARY KEY (`LimitId`),
  FOREIGN KEY (`DutTypeId`, `SignalId`) REFERENCES `Signal2DutType` (`DutTypeId`, `SignalId`) ON UPDATE CASCADE ON DELETE CASCADE
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `GlobalError` (
  `LimitId` INT(11) NOT NULL,
  `ErrorEnabled` TINYINT(1) NOT NULL DEFAULT '1',
  `ErrorMaxCount` INT NOT NULL DEFAULT '0',
  PRIMARY KEY (`LimitId`),
  FOREIGN KEY (`LimitId`) REFERENCES `Limit` (`LimitId`) ON UPDATE CASCADE ON DELETE CASCADE
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `DutError` (
  `LimitId` INT(11) NOT NULL,
  `OrderId` INT(11) NOT NULL,
  `DutId` INT(11) NOT NULL,
  `ErrorNumber` INT(11) NOT NULL,
  `ErrorEnabled` TINYINT(1) NOT NULL DEFAULT '1',
  `ErrorMaxCount` INT NOT NULL DEFAULT '0',
  `ErrorTotalCount` INT(11) NOT NULL DEFAULT '0',
  `ErrorTempCount` INT(11) NOT NULL DEFAULT '0',
  PRIMARY KEY (`LimitId`, `OrderId`, `DutId`),
  FOREIGN KEY (`LimitId`) REFERENCES `GlobalError` (`LimitId`) ON UPDATE CASCADE ON DELETE CASCADE,
  FOREIGN KEY (`OrderId`, `DutId`) REFERENCES `TestOrder` (`OrderId`, `DutId`) ON UPDATE CASCADE ON DELETE CASCADE
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `DutTypeParameter` (
  `ParamID` INT(11) AUTO_INCREMENT,
  `DutTypeID` INT(11) NOT NULL,
  `Name` VARCHAR(100) NOT NULL,
  `Value` VARCHAR(100) NOT NULL,
  `Description` VARCHAR(255),
  `Type` ENUM('STRING', 'NUMBER', 'BOOl') NOT NULL DEFAULT 'String',
  PRIMARY KEY (`ParamID`),
  FOREIGN KEY (`DutTypeID`) REFERENCES `DutType` (`DutTypeID`) ON UPDATE CASCADE ON DELETE CASCADE
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `OperationMode` (
  `OperationModeId` INT(11) NOT NULL AUTO_INCREMENT,
  `Name` VARCHAR(100),
  PRIMARY KEY (`OperationModeId`)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `OperationModeMapping` (
  `MappingId` INT(11) NOT NULL AUTO_INCREMENT,
  `TestGroupId` INT(11) NOT NULL,
  `OperationModeId` INT(11),
  `TccValue` BIGINT(20) NOT NULL DEFAULT '0',
  PRIMARY KEY (`MappingId`),
  FOREIGN KEY (`TestGroupId`) REFERENCES `TestGroup` (`TestGroupId`) ON UPDATE CASCADE ON DELETE CASCADE,
  FOREIGN KEY (`OperationModeId`) REFERENCES `OperationMode` (`OperationModeId`) ON UPDATE CASCADE ON DELETE SET NULL
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS `OperationModeParameter` (
  `ParamId` INT(11) NOT NULL AUTO_INCREMENT,
  `OperationModeId` INT(11) NOT NULL,
  `TestGroupId` INT(11),
  `Name` VARCHAR(100),
  `Value` VARCHAR(255),
  `Description` VARCHAR(255),
  `Type` ENUM('STRING','NUMBER','BOOL','ENUM') CHARACTER SET latin1 COLLATE latin1_general_ci NOT NULL DEFAULT 'STRING',
  PRIMARY KEY (`ParamId`),
  FOREIGN KEY (`OperationModeId`) REFERENCES `OperationMode` (`OperationModeId`) ON UPDATE CASCADE ON DELETE CASCADE,
  FOREIGN KEY (`TestGroupId`) REFERENCES `TestGroup` (`TestGroupId`) ON UPDATE CASCADE ON DELETE CASCADE
) ENGINE=InnoDB;
