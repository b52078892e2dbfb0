/*
 * Records which receiver commands a board supports as three eight-bit flag sets, one bit per
 * command, and tests the third set for a given command.
 */
namespace QUADATIA.CommunicationLibrary
{
    public class SupportCommand
    {
        /// <summary>
        /// Each member is a distinct power of two from 1 to 128, so a set fits in eight bits and
        /// supported commands combine with bitwise OR.
        /// </summary>
        public enum SCL0
        {
            FC_COMMAND = 1,
            FD_COMMAND = 2,
            FF_COMMAND = 4,
            FJ_COMMAND = 8,
            FM_COMMAND = 16,
            FS_COMMAND = 32,
            SB_COMMAND = 64,
            SC_COMMAND = 128
        }
        public enum SCL1
        {
            SD_COMMAND = 1,
            SF_COMMAND = 2,
            SG_COMMAND = 4,
            SI_COMMAND = 8,
            SM_COMMAND = 16,
            SR_COMMAND = 32,
            SA_COMMAND = 64,
            SV_COMMAND = 128
        }
        public enum SCL2
        {
            Ss_COMMAND = 1,
            Wr_COMMAND = 2,
            Wx_COMMAND = 4,
            GC_COMMAND = 8,
            GK_COMMAND = 16,
            GQ_COMMAND = 32,
            SZ_COMMAND = 64,
            GS_COMMAND = 128
        }

        public SupportCommand.SCL0 data0;
        public SupportCommand.SCL1 data1;
        public SupportCommand.SCL2 data2;

        /// <summary>
        /// 接收机的指令集是否含有该指令。
        /// </summary>
        public static bool Exsit(QuadatiaGpsSetting setting, SCL2 command)
        {
            // Every bit of command must be set: with data2 = GC|GK (24), GC (8) gives 24 & 8 = 8,
            // so the result is true; a zero command always returns true.
            return (setting.SupportCmd.data2 & command) == command;
        }
    }
}
