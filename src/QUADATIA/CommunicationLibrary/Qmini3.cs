/*
 * Describes one host-PC connection type with fixed answers to the DescribedHpcType queries. It
 * supports sounding depth (SS) and sends auto location, and it does not support SB, tide or
 * Chinese.
 */
namespace QUADATIA.CommunicationLibrary {
    using System.Collections.Generic;
    using QUADATIA.CommunicationLibrary.Properties;


    public class Qmini3 : DescribedHpcType {
        public override List<HpcType.ConnectType> GetConnectTypes() {
            // Hands back the inherited m_Tyeps list itself, not a copy.
            return this.m_Tyeps;
        }

        public override string GetDiscription() {
            return "海湾学院测深仪对接PC机";
        }

        public override object GetImage() {
            return global::QUADATIA.CommunicationLibrary.Properties.Resources.HPC_Q5;
        }

        public override object GetImage24() {
            return global::QUADATIA.CommunicationLibrary.Properties.Resources.Txt_HPC_Q5;
        }

        public override string GetPriority() {
            // The priority is returned as the text "9", the same as in General.
            return "9";
        }

        public override bool IsChineseSupport() {
            // This differs from General, which answers true here.
            return false;
        }

        public override bool SendAutoLocation() {
            return true;
        }

        public override bool SupportSB() {
            return false;
        }

        public override bool SupportSS() {
            return true;
        }

        public override bool SupportTide() {
            return false;
        }
    }
}
