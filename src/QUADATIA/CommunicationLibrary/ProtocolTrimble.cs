/*
 * Frames binary packets out of a shared byte buffer and decodes the payloads. SearchOne looks for
 * packets that start with 0x02, checks their length, end byte and checksum, and keeps only record
 * type 0x40. It rebuilds multi-page sets in m_bz40h_All and passes each finished set to Decode.
 * Decode splits a set into key/length records and stores the latest record of each known key in
 * the m_bz40h_ fields, with key 48 records collected in a list. When FromNmea is set, the base
 * parser also runs on the same buffer, and CheckPointQuality separately normalises the quality
 * fields of a GpsPoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace  QUADATIA.CommunicationLibrary
{
    public partial class ProtocolTrimble : ProtocolGps
    {
        protected const double FW_GSOF48 = 4.85;  //包含GSOF48格式的最低版本号
        protected const double FW_3SYSTEM = 4.8;  //能解析5B~5E格式的最低版本号
        protected const double FW_3SYSTEM_TEST = 0.25;   //测试价格MB（84871270）的最低版本号

        public byte Port;  //0x00,0x20(RTCM SC-104 on COM1);0x01,0x21(RTCM SC-104 on COM2)

        /// <summary>
        /// Each field holds the latest record seen for its key, as a copy that includes the key
        /// byte and the length byte.
        /// </summary>
        protected byte[] m_bz40h_1;
        protected byte[] m_bz40h_2;
        protected byte[] m_bz40h_5;
        protected byte[] m_bz40h_6;
        protected byte[] m_bz40h_9;
        protected byte[] m_bz40h_12;
        protected byte[] m_bz40h_33;
        protected byte[] m_bz40h_34;
        protected byte[] m_bz40h_16;
        protected byte[] m_bz40h_35;
        /// <summary>
        /// Key 48 records are added to this list rather than overwritten; see the checks in Decode.
        /// </summary>
        protected List<byte[]> m_bz40h_48List = new List<byte[]>();

        public bool FromNmea;
        /// <summary>
        /// Payload bytes of the page set being rebuilt; msgPageID, msgPageCurIndex and msgPageCount
        /// track its subtype, the last page added and the last page expected.
        /// </summary>
        protected List<byte> m_bz40h_All = new List<byte>();
        protected byte msgPageID;
        protected byte msgPageCurIndex;
        protected byte msgPageCount;

        public override RefType[] SupportRefType
        {
            get
            {
                // A new array is built on every read, so changing the returned array has no effect
                // on later reads.
                RefType[] types = new RefType[]
                {
                    RefType.RTCM23,
                    RefType.RTCM30,
                    RefType.RTCM32,
                    RefType.CMR,
                    RefType.sCMRx
                };
                return types;
            }
        }


        private bool m_bl_PointFlag = false;
        private void CheckPointQuality(GpsPoint point)
        {
            TrimbleData tDate = Msg as TrimbleData;
            // A base station point is pinned to the stored base coordinates and treated as a
            // single-point fix, so the type rules below then apply to it.
            if (tDate.m_bl_IsBase)
            {
                //基准站坐标未初始化时，取当前点的坐标
                if (TrimbleData.BaseBlh84.B == 0 || TrimbleData.BaseBlh84.L == 0 || TrimbleData.BaseBlh84.H == 0)
                {
                    // The first base point whose stored B, L or H is still zero sets the base
                    // coordinates; later points keep those coordinates.
                    TrimbleData.BaseBlh84 = point.Blh84;
                }
                point.Blh84 = TrimbleData.BaseBlh84;
                point.PositionType = GpsPositionType.SinglePoint;
            }

            // Each position type clears or sets its own quality fields: a single point keeps no
            // satellites, log or sigmas, and an invalid fix keeps no satellites or log.
            if (point.PositionType == GpsPositionType.SinglePoint)
            {
                point.SharedNum = 0;
                point.log = 0;
                point.SigmaN = 0;
                point.SigmaE = 0;
                point.SigmaU = 0;
            }
            else if (point.PositionType == GpsPositionType.Invalid)
            {
                point.SharedNum = 0;
                point.log = 0;
            }
            else if (point.PositionType == GpsPositionType.WAAS || point.PositionType == GpsPositionType.SBAS)
            {
                point.log = 0;
            }
            else if (point.PositionType == GpsPositionType.RTK_Fixed)
            {
                // Fixed, float and DGPS solutions need log to be at least 1; a non-zero value is
                // left as it is.
                if (point.log == 0)
                {
                    point.log = 1;
                }
                //精度超限时降为浮动解
                if (point.SigmaN > 0.08 || point.SigmaE > 0.08 || point.SigmaU > 0.12)
                {
                    point.PositionType = GpsPositionType.RTK_Float;
                }
            }
            else if (point.PositionType == GpsPositionType.RTK_Float || point.PositionType == GpsPositionType.DGPS)
            {
                if (point.log == 0)
                {
                    point.log = 1;
                }
            }
        }

        public override void SearchOne(List<byte> buf)
        {
            if (FromNmea)
                base.SearchOne(buf);

            int index = 0;
            byte msgType = 0;
            byte msgSubID = 0;
            byte msgPageIndex = 0;
            byte msgPageMax = 0;
            while (index < buf.Count)
            {
                // The check needs at least 10 bytes. This ensures index+3 to index+9 can be read
                // once a start byte is found.
                if (buf.Count - index < 10) break;//如果字节数少于最小数据包字节数,结束循环

                if (buf[index] == 0x02)//如果找到一条记录的开始字符
                {
                    // Packet layout: 0x02, one byte that counts toward the checksum, the type, the
                    // length byData, then the subtype, page index, page max and payload, followed
                    // by the checksum and 0x03. byData covers the three page bytes plus the
                    // payload.
                    byte byData = buf[index + 3];
                    if (byData < 3) //长度不足以包含子类型与分页信息
                    {
                        index += 1;
                        continue;
                    }
                    // A whole packet is byData+6 bytes; for byData 10 the checksum is at index+14
                    // and 0x03 is at index+15.
                    if (buf.Count < index + byData + 6) //数据不全
                    {
                        break;
                    }

                    if (buf[index + byData + 5] != 0x03)
                    {
                        index += 1;
                        continue;
                    }
                    // The sum runs from the byte after 0x02 up to the byte before the checksum and
                    // is kept modulo 256. A mismatch moves on one byte and scans again.
                    uint sum = 0;
                    for (int i = index + 1; i < index + byData + 4; i++)//有效数据是：从包ID到校验字节之前，亦i+1~byData+3（即:index+4～index+byData+3）
                    {
                        sum += buf[i];//求包ID与数据字节相加的累加和
                    }
                    sum %= 256;
                    if ((byte)sum != buf[index + byData + 4])//如果校验失败
                    {
                        index += 1;
                        continue;//继续寻找
                    }

                    // The payload has byData-3 bytes because the three page bytes are not
                    // included; for byData 10, 7 bytes are copied from index+7.
                    byte[] data = new byte[byData - 3];
                    buf.CopyTo(index + 7, data, 0, byData - 3);

                    //数据记录类型标识
                    msgType = buf[index + 2];//记录类型（第1字节），现只分析0X40记录
                    msgSubID = buf[index + 4];//子类型
                    msgPageIndex = buf[index + 5];//当前页索引
                    msgPageMax = buf[index + 6];//分页个数

                    // The packet is removed before the type check, so packets of other types are
                    // also consumed. index then already points at the byte that followed the
                    // packet.
                    buf.RemoveRange(index, byData + 6);
                    if (msgType != 0x40)
                        continue;  //只处理40H的数据包

                    //页索引为0时，是一组数据的第一包
                    if (msgPageIndex == 0)
                    {
                        //记录这包数据的页索引
                        msgPageID = msgSubID;
                        msgPageCurIndex = msgPageIndex;
                        msgPageCount = msgPageMax;
                        //清空上一组未完成的数据
                        m_bz40h_All.Clear();
                        //添加到总数据包中
                        m_bz40h_All.AddRange(data);
                        //如果已经处理完最后一包，
                        if (msgPageCurIndex == msgPageCount)
                        {
                            //赋值给一个数组
                            byte[] databSet = new byte[m_bz40h_All.Count];
                            m_bz40h_All.CopyTo(databSet);
                            //分析这包数据
                            Decode(databSet);
                            //清空这包数据集合
                            m_bz40h_All.Clear();
                        }
                        continue;
                    }

                    //如果是同一组数据的后续包
                    if (msgSubID == msgPageID)
                    {
                        //判断这包数据是不是上一包的后续包
                        if (msgPageIndex == msgPageCurIndex + 1)
                        {
                            m_bz40h_All.AddRange(data);
                            msgPageCurIndex = msgPageIndex;
                            //如果已经处理完最后一包，
                            if (msgPageCurIndex == msgPageCount)
                            {
                                //赋值给一个数组
                                byte[] databSet = new byte[m_bz40h_All.Count];
                                m_bz40h_All.CopyTo(databSet);
                                //分析这包数据
                                Decode(databSet);
                                //清空这包数据集合
                                m_bz40h_All.Clear();
                            }
                        }
                        continue;
                    }
                    //清空这包数据集合
                    m_bz40h_All.Clear();
                    continue;
                }
                index++;
            }

            //移除已扫描过的无效字节
            if (!FromNmea && index > 0)
                buf.RemoveRange(0, index);

            if (FromNmea)
                base.SearchOne(buf);
        }


        private bool m_bl_Received48 = false;
        private void Decode(byte[] data)
        {
            int id = 0;
            int count = 1;

            byte msgKey;
            byte[] tempData;
            int subLen;

            // Each record is a key byte, a length byte, and that many data bytes. Example: key 9,
            // length 4 takes 6 bytes and moves id forward by 6.
            while (id < (data.Length - 1))
            {
                msgKey = data[id];
                subLen = data[id + 1];

                //北斗数据的长度可能超过255字节
                if (msgKey == 34 && Msg.GpsInformation.Data.Bd2 && data.Length > (subLen + 256))
                {
                    subLen += 256;
                }

                //数据不全
                if (id + subLen + 2 > data.Length)
                {
                    return;
                }

                tempData = new byte[subLen + 2];
                Array.Copy(data, id, tempData, 0, subLen + 2);
                id += subLen + 2;

                // Records with keys not listed here are skipped, but id has already moved past
                // them.
                switch (msgKey)
                {
                    case 1:
                        m_bz40h_1 = tempData;
                        break;
                    case 2:
                        m_bz40h_2 = tempData;
                        break;
                    case 5:
                        m_bz40h_5 = tempData;
                        break;
                    case 6:
                        m_bz40h_6 = tempData;
                        break;
                    case 9:
                        m_bz40h_9 = tempData;
                        break;
                    case 12:
                        m_bz40h_12 = tempData;
                        break;
                    case 16:
                        m_bz40h_16 = tempData;
                        break;
                    case 33:
                        m_bz40h_33 = tempData;
                        break;
                    case 34:
                        m_bz40h_34 = tempData;
                        break;
                    case 35:
                        m_bz40h_35 = tempData;
                        break;
                    case 48:
                        // The page byte at offset 3 must exist before it is read.
                        if (tempData.Length < 4)
                        {
                            break;
                        }
                        m_bl_Received48 = true;
                        // The low nibble of byte 3 of the first key 48 record sets the expected
                        // count.
                        if (m_bz40h_48List.Count == 0)
                        {
                            count = tempData[3] & 0xF;
                            m_bz40h_48List.Add(tempData);
                        }
                        else if ((tempData[3] & 0xF) == count && (tempData[3] >> 4) <= count)
                        {
                            m_bz40h_48List.Add(tempData);
                        }
                        break;
                }
            }
        }
    }
}
