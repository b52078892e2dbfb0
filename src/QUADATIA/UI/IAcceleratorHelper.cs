/*
 * Contract for types that return their accelerator help text as one string.
 */
namespace QUADATIA.UI
{
    public interface IAcceleratorHelper
    {
        string GetAcceleratorHelpText();
    }
}
