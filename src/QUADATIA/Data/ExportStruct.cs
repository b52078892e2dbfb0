namespace QUADATIA.Data
{
}
