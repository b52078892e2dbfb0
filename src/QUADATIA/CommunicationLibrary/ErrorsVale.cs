/*
 * Holds nine public double values. They can be set field by field after the empty constructor, or
 * all at once with the nine-argument constructor.
 */
namespace QUADATIA.CommunicationLibrary
{
    public class ErrorsVale
    {
        public double H;
        public double Vx;
        public double Vy;
        public double C;
        public double i;
        public double A;
        public double R;
        public double PPM;
        public double PSM;

        public ErrorsVale()
        {
        }

        /// <summary>
        /// Copies each argument into the field in the same position; the argument ii fills the
        /// field i.
        /// </summary>
        public ErrorsVale(double h, double vx, double vy, double c, double ii, double a, double r, double ppm, double psm)
        {
            this.H = h;
            this.Vx = vx;
            this.Vy = vy;
            this.C = c;
            this.i = ii;
            this.A = a;
            this.R = r;
            this.PPM = ppm;
            this.PSM = psm;
        }
    }
}
