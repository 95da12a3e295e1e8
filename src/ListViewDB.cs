using System.Windows.Forms;

namespace CheckFWHash
{
    /// <summary>
    /// ListView con doble búfer, para que no parpadee al rellenarse.
    /// </summary>
    public class ListViewDB : ListView
    {
        public ListViewDB()
        {
            DoubleBuffered = true;
        }
    }
}
