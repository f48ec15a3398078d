namespace _load
{
    /// <summary>
    /// Reads a table exported from a sheet: one row a line, cells separated by tabs. Blank lines are skipped, CRLF
    /// and a leading BOM are accepted; header lines are left to the caller, which skips them with ReadLine.
    /// </summary>
    public class LoadStringScript
    {
        string[] lines;
        int index = 0;

        public LoadStringScript(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            lines = text.TrimStart('\uFEFF').Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
        }

        public bool IsLoad()
        {
            return lines != null;
        }

        public bool ReadLine(ref string[] args)
        {
            if (lines == null)
                return false;

            while (index < lines.Length)
            {
                string line = lines[index++];
                if (line.Trim().Length == 0)
                    continue;

                args = line.Split('\t');
                return true;
            }
            return false;
        }
    }
}
