/*
 * Checks the client business object against the database configured as BaseAccesDirect. Each test
 * first rebuilds the Client table with two rows through LoadClients and loads every client. It
 * then exercises one behaviour: reading and writing fields of the current row, the descriptors
 * TypeDescriptor returns, the field security event, binary serialization, disposal through a
 * container, or rule checking. The tests share that database, so each relies on LoadClients
 * dropping and recreating the table first.
 */
using System.ComponentModel;
using System.Configuration;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using MetierSF;
using MicroFour.StrataFrame.Business;
using MicroFour.StrataFrame.Security;
using Xunit;

namespace MetierSF.Tests
{
	public class ClientBOTests
	{
		/// <summary>
		/// Makes the Client table of src/Client.sql in the test's own database, with two clients.
		/// </summary>
		private static ClientBO LoadClients()
		{
			ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["BaseAccesDirect"];
			using (DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection())
			{
				connection.ConnectionString = settings.ConnectionString;
				connection.Open();
				DbCommand command = connection.CreateCommand();
				// Dropping first makes every test start from the same two rows whatever an earlier
				// test left. Client.sql is read relative to the current directory.
				command.CommandText = "DROP TABLE IF EXISTS Client; " + File.ReadAllText("Client.sql");
				command.ExecuteNonQuery();
				command.CommandText = "INSERT INTO Client (CodeClient, Nom) VALUES (@code, @nom)";
				foreach (object[] client in new[] { new object[] { 1, "Dupont" }, new object[] { 2, "Martin" } })
				{
					// The one command is reused for both inserts, so the first client's parameters
					// are cleared before the second client's are added.
					command.Parameters.Clear();
					DbParameter code = command.CreateParameter(), nom = command.CreateParameter();
					code.ParameterName = "@code";
					code.Value = client[0];
					nom.ParameterName = "@nom";
					nom.Value = client[1];
					command.Parameters.Add(code);
					command.Parameters.Add(nom);
					command.ExecuteNonQuery();
				}
			}
			ClientBO clients = new ClientBO();
			clients.RetournerTousClients();
			return clients;
		}

		[Fact]
		public void RetournerTousClientsLoadsEveryClient()
		{
			ClientBO clients = LoadClients();
			Assert.Equal(2, clients.Count);
			// Loading leaves row 0 current, so the field properties read Dupont until the index
			// moves.
			Assert.Equal(0, clients.CurrentRowIndex);
			Assert.Equal(1, clients.CodeClient);
			Assert.Equal("Dupont", clients.Nom);
			clients.CurrentRowIndex = 1;
			Assert.Equal(2, clients.CodeClient);
			Assert.Equal("Martin", clients.Nom);
		}

		[Fact]
		public void SettingFieldsWritesTheCurrentRow()
		{
			ClientBO clients = LoadClients();
			clients.CurrentRowIndex = 1;
			clients.CodeClient = 7;
			clients.Nom = "Durand";
			Assert.Equal(7, clients.CodeClient);
			Assert.Equal("Durand", clients.Nom);
			// Going back to row 0 shows that the setters wrote only row 1.
			clients.CurrentRowIndex = 0;
			Assert.Equal("Dupont", clients.Nom);
		}

		[Fact]
		public void BindingGetsTheBusinessObjectsOwnDescriptors()
		{
			ClientBO clients = LoadClients();
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(clients);
			PropertyDescriptor nom = properties["Nom"];
			// A descriptor type nested in ClientBO shows that the object's own field descriptor
			// replaced the reflected property of the same name.
			Assert.Equal(typeof(ClientBO), nom.GetType().DeclaringType);
			Assert.Equal(typeof(ClientBO), properties["CodeClient"].GetType().DeclaringType);
			Assert.Equal("Dupont", nom.GetValue(clients));
			nom.SetValue(clients, "Durand");
			Assert.Equal("Durand", clients.Nom);
		}

		[Fact]
		public void FieldSecurityRaisesTheTypedEvent()
		{
			ClientBO clients = LoadClients();
			// With no handler attached, the permission keeps its starting value, Grant.
			Assert.Equal(PermissionAction.Grant, clients.CheckFieldPermission("Nom"));
			CheckFieldSecurityEventArgs<ClientBO.ClientBOFieldNames> seen = null;
			clients.CheckFieldSecurity += (sender, e) =>
			{
				seen = e;
				if (e.Field == ClientBO.ClientBOFieldNames.Nom)
					e.Permission.Action = PermissionAction.Deny;
			};
			// The key is added for this test only and is removed in the finally block even if an
			// assertion fails.
			clients.FieldPermissionKeys["Nom"] = "ClientNom";
			try
			{
				Assert.Equal(PermissionAction.Deny, clients.CheckFieldPermission("Nom"));
				Assert.Equal("ClientNom", seen.PermissionKey);
				Assert.Null(seen.CustomField);
				// Remise is not a table field, so it is checked as a custom field: the enum value
				// is CUSTOM_FIELD, the name travels in CustomField, and no permission key is
				// found.
				Assert.Equal(PermissionAction.Grant, clients.CheckFieldPermission("Remise"));
				Assert.Equal(ClientBO.ClientBOFieldNames.CUSTOM_FIELD, seen.Field);
				Assert.Equal("Remise", seen.CustomField);
				Assert.Null(seen.PermissionKey);
			}
			finally
			{
				clients.FieldPermissionKeys.Remove("Nom");
			}
		}

		[Fact]
		public void SerializationKeepsRowsAndCurrentRow()
		{
			ClientBO clients = LoadClients();
			clients.CurrentRowIndex = 1;
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream stream = new MemoryStream();
			formatter.Serialize(stream, clients);
			stream.Position = 0;
			// The restored object keeps both rows and row 1 as current.
			ClientBO restored = (ClientBO)formatter.Deserialize(stream);
			Assert.Equal(2, restored.Count);
			Assert.Equal(1, restored.CurrentRowIndex);
			Assert.Equal("Martin", restored.Nom);
			restored.CurrentRowIndex = 0;
			Assert.Equal(1, restored.CodeClient);
		}

		[Fact]
		public void DisposingTheContainerDisposesTheClient()
		{
			Container container = new Container();
			ClientBO clients = new ClientBO(container);
			bool disposed = false;
			clients.Disposed += (sender, e) => disposed = true;
			// Passing the container to the constructor sites the client in it, so disposing the
			// container raises the client's Disposed event.
			Assert.Same(container, clients.Site.Container);
			container.Dispose();
			Assert.True(disposed);
		}

		private class NomRequiredBO : ClientBO
		{
			public NomRequiredBO()
			{
				// Each broken rule is stored as "field: message"; the key overload stores the key
				// itself as the message.
				CheckRulesOnCurrentRow += e =>
				{
					if (Nom.Trim().Length < 3)
						AddBrokenRule(ClientBOFieldNames.Nom, "Nom trop court");
					if (CodeClient <= 0)
						AddBrokenRuleByKey("CodeClient", "CodeClientPositif");
				};
			}
		}

		[Fact]
		public void CheckRulesFailsOnABrokenRule()
		{
			// A plain ClientBO has no rule handlers, so CheckRules passes. The subclass passes on
			// Dupont with code 1, then breaks both rules, in handler order, for "Du" and code 0.
			Assert.True(LoadClients().CheckRules());
			NomRequiredBO client = new NomRequiredBO();
			client.RetournerTousClients();
			Assert.True(client.CheckRules());
			client.Nom = "Du";
			client.CodeClient = 0;
			Assert.False(client.CheckRules());
			Assert.Equal(new[] { "Nom: Nom trop court", "CodeClient: CodeClientPositif" }, client.BrokenRules);
			client.Nom = "Dupont";
			client.CodeClient = 1;
			// Each check clears the rules broken at the previous check.
			Assert.True(client.CheckRules());
			Assert.Empty(client.BrokenRules);
		}
	}
}
