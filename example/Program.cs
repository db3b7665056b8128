using System;
using MetierSF;

namespace Example
{
	/// <summary>
	/// Lists every client of the database "BaseAccesDirect" named in App.config.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			ClientBO clients = new ClientBO();
			clients.RetournerTousClients();
			for (int i = 0; i < clients.Count; i++)
			{
				clients.CurrentRowIndex = i;
				Console.WriteLine("{0} {1}", clients.CodeClient, clients.Nom);
			}
		}
	}
}
