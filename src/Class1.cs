/*
 * An empty public class whose only constructor takes no arguments and does nothing.
 */
namespace DockWalkLib
{
    public class Class1
    {
        public Class1()
        {

        }
    }
}
