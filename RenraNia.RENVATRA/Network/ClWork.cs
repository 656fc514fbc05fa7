namespace RenraNia.Network
{
    public class ClWork
    {
    }
}
