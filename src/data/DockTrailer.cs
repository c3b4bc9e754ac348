namespace DockWalkLib.data
{
    public class DockTrailer
    {
        //***********************************
        public com.Result GetResult(string data)
        {
            com.Result result = new com.Result();

            return result;       
        }
        //************************************
        public com.Result SetResult(string data)
        {
            com.Result result = new com.Result();

            return result;
        }
    }
}
