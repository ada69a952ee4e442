/*
 * Result class without data, offering one shared Null instance.
 */
namespace DravoNia.Utils.Threading
{
  public class NullResult
  {
    public NullResult()
    {
    }

    static readonly NullResult _null = new NullResult();

    public static NullResult Null
    {
      get { return _null; }
    }
  }
}
