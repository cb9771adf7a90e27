using System;
using System.Collections.Generic;
using HttpHelper;

namespace Example
{
    /// <summary>
    /// Adds a row for each name given on the command line to the module's table, then lists the rows.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            var api = new HttpSendWebMan("Example");
            foreach (string name in args)
                api.AddData(new SqlParamete() { TableName = "People", Fields = new[] { "Name" }, Values = new[] { name } });

            ResponseEntity list = api.GetList(new SqlParamete() { TableName = "People" });
            if (list.IsError())
            {
                Console.WriteLine(list.Message);
                return;
            }
            foreach (string[] row in list.ToModel<List<string[]>>())
                Console.WriteLine(string.Join("\t", row));
        }
    }
}
