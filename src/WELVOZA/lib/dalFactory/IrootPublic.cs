namespace WELVOZA.lib.dalFactory
{
    public interface IrootPublic
    {
    }
}
