namespace AvatarTower
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (AvatarTower game = new AvatarTower())
            {
                game.Run();
            }
        }
    }
#endif
}
