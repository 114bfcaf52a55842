namespace Shell
{
    public partial class WebViewWindow
    {
        public void AddExpired(System.EventHandler handler)
        {
            ShuttingDown += handler;
        }

        public void RemoveExpired(System.EventHandler handler)
        {
            ShuttingDown -= handler;
        }
    }
}
