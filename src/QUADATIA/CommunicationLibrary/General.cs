/*
 * Describes one host-PC connection type by overriding the DescribedHpcType queries with fixed
 * answers: sounding depth (SS) is supported and auto location is sent, SB and tide are not, and
 * Chinese is supported.
 */
namespace QUADATIA.CommunicationLibrary {
    using System.Collections.Generic;
    using QUADATIA.CommunicationLibrary.Properties;

    public class General : DescribedHpcType {
        public override List<HpcType.ConnectType> GetConnectTypes() {
            // Returns the inherited m_Tyeps list itself rather than a copy, so changes made by a
            // caller are seen through the base class too.
            return this.m_Tyeps;
        }

        public override string GetDiscription() {
            return "海湾学院测深仪PC机通信协议";
        }

        public override object GetImage() {
            return global::QUADATIA.CommunicationLibrary.Properties.Resources.HPC_General;
        }

        public override object GetImage24() {
            return global::QUADATIA.CommunicationLibrary.Properties.Resources.Txt_HPC_General;
        }

        public override string GetPriority() {
            // The priority is given as text, not as a number.
            return "9";
        }

        public override bool IsChineseSupport() {
            return true;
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
