/*
 * Defines five hardware types derived from SerialHpcType. Each constructor reassigns the inherited
 * serial number and product fields to upper-case strings, sets the antenna, console and external
 * baud rates to 0, then rebuilds the inherited ConnectionList from scratch. Q8, QminiM3G, QminiMRB
 * and Ihanl18B each register the same three entries: one antenna connection and two external
 * Rs232_Port1 connections, all mapped through the "HPC_Q5" data-line key. Recon_1 registers only
 * the antenna entry, under "HPC_Recon1". CreateInstance returns a new object of the concrete type,
 * so each copy rebuilds its own list.
 */
using System;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// The base-class constructor runs before this body, so the inherited fields read here already
    /// hold the values SerialHpcType set.
    /// </summary>
    public class Q8 : SerialHpcType 
    {
        public Q8() 
        {
            // The serial strings are upper-cased before any ConnectType is built, so the entries
            // below receive the reassigned values.
            SerialNumber_V1 = SerialNumber_V1.ToUpper();
            SerialProduct_V1 = SerialProduct_V1.ToUpper();
            SerialNumber_V2_ROVER = SerialNumber_V1.ToUpper();
            SerialProduct_V2_ROVER = SerialProduct_V2_ROVER.ToUpper();
            SerialNumber_V2_BASE = SerialNumber_V1.ToUpper();
            SerialProduct_V2_BASE = SerialProduct_V2_BASE.ToUpper();

            // The baud rates are zeroed before the ConnectType constructors read them, and ints
            // are passed by value, so the entries below carry 0 for the antenna and external baud.
            SerialBaudRate_Ant = 0;
            SerialBaudRate_Console = 0;
            
            SerialBaudRate_Ext = 0;
            
            // Clearing drops any entries the base constructor added, leaving exactly the three
            // below, in this order.
            ConnectionList.Clear();
            // The antenna entry uses the V1 config file and V1 rover string, the antenna port and
            // AntennaInfos, and takes no ExtIOType argument.
            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.ANT_RADIO_TN_RS422, EnumDef.DelivType.ANTENNA, EnumDef.DeviceType.UHF_DATA,
                ConfigFileName_V1,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V1_ROVER,
                SerialPort_Ant,
                SerialBaudRate_Ant,
                AntennaInfos,
                "天线"));

            // The first external entry, with device type RADIO on Rs232_Port1, is built from the
            // V2 rover file and string and ReceiverInfos.
            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.EXT_RADIO_TN_RS232, EnumDef.DelivType.EXT, EnumDef.DeviceType.RADIO,
                ConfigFileName_V2_ROVER,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V2_ROVER,
                SerialPort_Ext,
                SerialBaudRate_Ext,
                ExtIOType.Rs232_Port1,
                ReceiverInfos,
                "外挂(数据链端口Rs232_Port1)"));

            // It takes the same arguments as the entry above except for kind EXT_TN_BASE_RS232 and
            // device type UHF_RECEIVER, so both share one external port, baud rate and config
            // file.
            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.EXT_TN_BASE_RS232, EnumDef.DelivType.EXT, EnumDef.DeviceType.UHF_RECEIVER,
                ConfigFileName_V2_ROVER,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V2_ROVER,
                SerialPort_Ext,
                SerialBaudRate_Ext,
                ExtIOType.Rs232_Port1,
                ReceiverInfos,
                "外挂(TN一体机,数据链端口Rs232_Port1)"));
        }

        /// <summary>
        /// Returns a fresh Q8, which reruns the constructor and builds a separate connection list
        /// instead of sharing this one.
        /// </summary>
        public override HpcType CreateInstance()
        {
            return new Q8();
        }
    }

    /// <summary>
    /// Its setup matches Q8 step for step, including the "HPC_Q5" mapping key, and only the
    /// concrete type returned by CreateInstance differs.
    /// </summary>
    public class QminiM3G : SerialHpcType
    {
        public QminiM3G() 
        {
            SerialNumber_V1 = SerialNumber_V1.ToUpper();
            SerialProduct_V1 = SerialProduct_V1.ToUpper();
            SerialNumber_V2_ROVER = SerialNumber_V1.ToUpper();
            SerialProduct_V2_ROVER = SerialProduct_V2_ROVER.ToUpper();
            SerialNumber_V2_BASE = SerialNumber_V1.ToUpper();
            SerialProduct_V2_BASE = SerialProduct_V2_BASE.ToUpper();

            SerialBaudRate_Ant = 0;
            SerialBaudRate_Console = 0;

            SerialBaudRate_Ext = 0;

            // After clearing, the list holds the antenna entry followed by the RADIO and
            // UHF_RECEIVER external entries.
            ConnectionList.Clear();
            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.ANT_RADIO_TN_RS422, EnumDef.DelivType.ANTENNA, EnumDef.DeviceType.UHF_DATA,
                ConfigFileName_V1,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V1_ROVER,
                SerialPort_Ant,
                SerialBaudRate_Ant,
                AntennaInfos,
                "天线"));

            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.EXT_RADIO_TN_RS232, EnumDef.DelivType.EXT, EnumDef.DeviceType.RADIO,
                ConfigFileName_V2_ROVER,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V2_ROVER,
                SerialPort_Ext,
                SerialBaudRate_Ext,
                ExtIOType.Rs232_Port1,
                ReceiverInfos,
                "外挂(数据链端口Rs232_Port1)"));

            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.EXT_TN_BASE_RS232, EnumDef.DelivType.EXT, EnumDef.DeviceType.UHF_RECEIVER,
                ConfigFileName_V2_ROVER,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V2_ROVER,
                SerialPort_Ext,
                SerialBaudRate_Ext,
                ExtIOType.Rs232_Port1,
                ReceiverInfos,
                "外挂(TN一体机,数据链端口Rs232_Port1)"));
        }
    
        /// <summary>
        /// Each call yields an independent QminiM3G with its own rebuilt list.
        /// </summary>
        public override HpcType CreateInstance()
        {
		    return new QminiM3G();
        }
    }

    /// <summary>
    /// It builds the same three entries as Q8 and QminiM3G, with identical arguments.
    /// </summary>
    public class QminiMRB : SerialHpcType
    {
        public QminiMRB()
        {
            SerialNumber_V1 = SerialNumber_V1.ToUpper();
            SerialProduct_V1 = SerialProduct_V1.ToUpper();
            SerialNumber_V2_ROVER = SerialNumber_V1.ToUpper();
            SerialProduct_V2_ROVER = SerialProduct_V2_ROVER.ToUpper();
            SerialNumber_V2_BASE = SerialNumber_V1.ToUpper();
            SerialProduct_V2_BASE = SerialProduct_V2_BASE.ToUpper();

            SerialBaudRate_Ant = 0;
            SerialBaudRate_Console = 0;

            SerialBaudRate_Ext = 0;

            // Clearing first keeps base-class entries from mixing with the three added here.
            ConnectionList.Clear();
            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.ANT_RADIO_TN_RS422, EnumDef.DelivType.ANTENNA, EnumDef.DeviceType.UHF_DATA,
                ConfigFileName_V1,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V1_ROVER,
                SerialPort_Ant,
                SerialBaudRate_Ant,
                AntennaInfos,
                "天线"));

            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.EXT_RADIO_TN_RS232, EnumDef.DelivType.EXT, EnumDef.DeviceType.RADIO,
                ConfigFileName_V2_ROVER,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V2_ROVER,
                SerialPort_Ext,
                SerialBaudRate_Ext,
                ExtIOType.Rs232_Port1,
                ReceiverInfos,
                "外挂(数据链端口Rs232_Port1)"));

            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.EXT_TN_BASE_RS232, EnumDef.DelivType.EXT, EnumDef.DeviceType.UHF_RECEIVER,
                ConfigFileName_V2_ROVER,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V2_ROVER,
                SerialPort_Ext,
                SerialBaudRate_Ext,
                ExtIOType.Rs232_Port1,
                ReceiverInfos,
                "外挂(TN一体机,数据链端口Rs232_Port1)"));
        }

        /// <summary>
        /// Each call yields a new QminiMRB with its own list.
        /// </summary>
        public override HpcType CreateInstance()
        {
            return new QminiMRB();
        }
    }

    /// <summary>
    /// It also matches Q8 exactly: zeroed baud rates, three entries and the "HPC_Q5" key.
    /// </summary>
    public class Ihanl18B : SerialHpcType
    {
        public Ihanl18B()
        {
            SerialNumber_V1 = SerialNumber_V1.ToUpper();
            SerialProduct_V1 = SerialProduct_V1.ToUpper();
            SerialNumber_V2_ROVER = SerialNumber_V1.ToUpper();
            SerialProduct_V2_ROVER = SerialProduct_V2_ROVER.ToUpper();
            SerialNumber_V2_BASE = SerialNumber_V1.ToUpper();
            SerialProduct_V2_BASE = SerialProduct_V2_BASE.ToUpper();

            SerialBaudRate_Ant = 0;
            SerialBaudRate_Console = 0;

            SerialBaudRate_Ext = 0;

            // The list ends with three entries in the order antenna, RADIO, UHF_RECEIVER.
            ConnectionList.Clear();
            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.ANT_RADIO_TN_RS422, EnumDef.DelivType.ANTENNA, EnumDef.DeviceType.UHF_DATA,
                ConfigFileName_V1,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V1_ROVER,
                SerialPort_Ant,
                SerialBaudRate_Ant,
                AntennaInfos,
                "天线"));

            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.EXT_RADIO_TN_RS232, EnumDef.DelivType.EXT, EnumDef.DeviceType.RADIO,
                ConfigFileName_V2_ROVER,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V2_ROVER,
                SerialPort_Ext,
                SerialBaudRate_Ext,
                ExtIOType.Rs232_Port1,
                ReceiverInfos,
                "外挂(数据链端口Rs232_Port1)"));

            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.EXT_TN_BASE_RS232, EnumDef.DelivType.EXT, EnumDef.DeviceType.UHF_RECEIVER,
                ConfigFileName_V2_ROVER,
                HCXUtils.PathMappingToDataLine("HPC_Q5"),
                ConfigStringToSave_V2_ROVER,
                SerialPort_Ext,
                SerialBaudRate_Ext,
                ExtIOType.Rs232_Port1,
                ReceiverInfos,
                "外挂(TN一体机,数据链端口Rs232_Port1)"));
        }

        /// <summary>
        /// Each call yields a new Ihanl18B with its own list.
        /// </summary>
        public override HpcType CreateInstance()
        {
            return new Ihanl18B();
        }
    }

    /// <summary>
    /// Unlike the four types above, it maps its data line through "HPC_Recon1" and adds no external
    /// entries.
    /// </summary>
    public class Recon_1 : SerialHpcType
    {
        public Recon_1()
        {
            SerialNumber_V1 = SerialNumber_V1.ToUpper();
            SerialProduct_V1 = SerialProduct_V1.ToUpper();
            SerialNumber_V2_ROVER = SerialNumber_V1.ToUpper();
            SerialProduct_V2_ROVER = SerialProduct_V2_ROVER.ToUpper();
            SerialNumber_V2_BASE = SerialNumber_V1.ToUpper();
            SerialProduct_V2_BASE = SerialProduct_V2_BASE.ToUpper();

            SerialBaudRate_Ant = 0;
            SerialBaudRate_Console = 0;

            SerialBaudRate_Ext = 0;

            // After clearing, the list holds a single ANTENNA entry, so this type has no EXT
            // delivery connection at all.
            ConnectionList.Clear();
            ConnectionList.Add(new ConnectType(
                ConnectTypeEnum.ANT_RADIO_TN_RS422, EnumDef.DelivType.ANTENNA, EnumDef.DeviceType.UHF_DATA,
                ConfigFileName_V1,
                HCXUtils.PathMappingToDataLine("HPC_Recon1"),
                ConfigStringToSave_V1_ROVER,
                SerialPort_Ant,
                SerialBaudRate_Ant,
                AntennaInfos,
                "天线"));
        }

        /// <summary>
        /// Each call yields a new Recon_1 whose list again holds only the antenna entry.
        /// </summary>
        public override HpcType CreateInstance()
        {
            return new Recon_1();
        }
    }
}
