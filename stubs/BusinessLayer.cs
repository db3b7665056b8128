// Stand-in for the MicroFour.StrataFrame business-object framework, which no registry serves:
// only what MetierSF's ClientBO calls and overrides, written from those calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.Serialization;
using MicroFour.StrataFrame.Collections;
using MicroFour.StrataFrame.Data;
using MicroFour.StrataFrame.Security;

namespace MicroFour.StrataFrame.Configuration
{
	internal static class ConnectionManager
	{
		/// <summary>
		/// Opens the connection that the application's configuration file names after the database.
		/// </summary>
		internal static DbConnection Open(string database)
		{
			ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[database];
			DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
			connection.ConnectionString = settings.ConnectionString;
			connection.Open();
			return connection;
		}
	}
}

namespace MicroFour.StrataFrame.Data
{
	internal static class DataLayer
	{
		/// <summary>
		/// Runs the SQL on the database and loads its rows into the table in place of its own.
		/// </summary>
		internal static void Fill(DataTable table, string database, string sql)
		{
			using (DbConnection connection = Configuration.ConnectionManager.Open(database))
			using (DbCommand command = connection.CreateCommand())
			{
				command.CommandText = sql;
				table.Clear();
				using (DbDataReader reader = command.ExecuteReader())
					table.Load(reader);
			}
		}
	}
}

namespace MicroFour.StrataFrame.UI.Windows.Forms
{
	public class BusinessFieldDisplayInEditorAttribute : Attribute { }

	public abstract class FieldPropertyDescriptor : PropertyDescriptor
	{
		protected FieldPropertyDescriptor(string name) : base(name, null) { }

		public override bool CanResetValue(object component) { return false; }
		public override bool IsReadOnly { get { return false; } }
		public override void ResetValue(object component) { }
		public override bool ShouldSerializeValue(object component) { return false; }
	}
}

namespace MicroFour.StrataFrame.Business
{
	public class CheckRulesEventArgs : EventArgs { }

	public interface IBusinessParentRelationship { }

	/// <summary>
	/// A business object: one table of one database, loaded into a DataTable, with a current row.
	/// </summary>
	[Serializable]
	[TypeDescriptionProvider(typeof(BusinessLayer.FieldsProvider))]
	public abstract class BusinessLayer : Component, ISerializable
	{
		public delegate void CheckRulesOnCurrentRowEventHandler(CheckRulesEventArgs e);
		public delegate void SetDefaultValuesEventHandler();
		public event CheckRulesOnCurrentRowEventHandler CheckRulesOnCurrentRow;
		public event SetDefaultValuesEventHandler SetDefaultValues;

		private DataTable _Table;
		private int _CurrentRowIndex;
		private readonly List<string> _BrokenRules = new List<string>();

		protected BusinessLayer()
		{
			_Table = new DataTable(TableName);
			_Table.Columns.AddRange(CreateTableSchema());
		}

		protected BusinessLayer(SerializationInfo info, StreamingContext context)
		{
			_Table = (DataTable)info.GetValue("Table", typeof(DataTable));
			_CurrentRowIndex = info.GetInt32("CurrentRowIndex");
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Table", _Table);
			info.AddValue("CurrentRowIndex", _CurrentRowIndex);
		}

		public virtual RequiredFieldsCollection RequiredFields { get; set; }
		public virtual IBusinessParentRelationship ParentRelationship { get; set; }

		protected abstract string AllFieldNames { get; }
		public abstract string Database { get; }
		public abstract string[] PrimaryKeyFields { get; }
		public abstract string TableName { get; }
		public abstract string TableSchema { get; }
		protected abstract DataColumn[] CreateTableSchema();
		public abstract List<string> AllFieldsList { get; }
		public abstract Dictionary<string, DbType> FieldDbTypes { get; }
		public abstract BusinessLayerFieldEnumDictionary FieldEnums { get; }
		public abstract Dictionary<string, int> FieldLengths { get; }
		public abstract Dictionary<string, int> FieldNativeDbTypes { get; }
		public abstract Dictionary<string, string> FieldPermissionKeys { get; }
		public abstract Type GetFieldEnumType();
		protected abstract CheckFieldSecurityEventArgsBase CreateNewFieldSecurityEventArgs(Enum Field, string CustomField, string PermissionKey, PermissionInfo Perm);
		protected abstract void OnCheckFieldSecurity(CheckFieldSecurityEventArgsBase e);
		protected abstract bool AreCustomDescriptorsEvaluated { get; }
		protected abstract PropertyDescriptorDictionary PropertyDescriptors { get; }

		public int Count
		{
			get { return _Table.Rows.Count; }
		}

		public int CurrentRowIndex
		{
			get { return _CurrentRowIndex; }
			set { _CurrentRowIndex = value; }
		}

		public DataRow CurrentRow
		{
			get { return _Table.Rows[_CurrentRowIndex]; }
		}

		/// <summary>
		/// Loads the rows of the SQL on Database in place of the loaded ones; the first is current.
		/// </summary>
		protected void FillDataTable(string sql)
		{
			DataLayer.Fill(_Table, Database, sql);
			_CurrentRowIndex = 0;
		}

		/// <summary>
		/// Checks one field's permission: a name that is not a table field is a custom field.
		/// </summary>
		public PermissionAction CheckFieldPermission(string FieldName)
		{
			bool isField = AllFieldsList.Contains(FieldName);
			string key;
			FieldPermissionKeys.TryGetValue(FieldName, out key);
			CheckFieldSecurityEventArgsBase e = CreateNewFieldSecurityEventArgs(FieldEnums[isField ? FieldName : "CUSTOM_FIELD"], isField ? null : FieldName, key, new PermissionInfo());
			OnCheckFieldSecurity(e);
			return e.Permission.Action;
		}

		/// <summary>
		/// Clears the broken rules, raises CheckRulesOnCurrentRow and tells whether no rule broke.
		/// </summary>
		public bool CheckRules()
		{
			_BrokenRules.Clear();
			if (CheckRulesOnCurrentRow != null)
				CheckRulesOnCurrentRow(new CheckRulesEventArgs());
			return _BrokenRules.Count == 0;
		}

		/// <summary>
		/// The rules broken at the last check, each as "field: message".
		/// </summary>
		public IList<string> BrokenRules
		{
			get { return _BrokenRules; }
		}

		protected void AddBrokenRule(Enum Field, string ErrorMessage)
		{
			AddBrokenRule(Field.ToString(), ErrorMessage);
		}

		protected void AddBrokenRule(string FieldName, string ErrorMessage)
		{
			_BrokenRules.Add(FieldName + ": " + ErrorMessage);
		}

		protected void AddBrokenRuleByKey(Enum Field, string ErrorMessageKey)
		{
			AddBrokenRule(Field, ErrorMessageKey);
		}

		protected void AddBrokenRuleByKey(string FieldName, string ErrorMessageKey)
		{
			AddBrokenRule(FieldName, ErrorMessageKey);
		}

		/// <summary>
		/// Hands the business object's own field descriptors to TypeDescriptor, in place of the
		/// reflected properties of the same names.
		/// </summary>
		private class FieldsProvider : TypeDescriptionProvider
		{
			public FieldsProvider() : base(TypeDescriptor.GetProvider(typeof(object))) { }

			public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
			{
				return new FieldsDescriptor(base.GetTypeDescriptor(objectType, instance), instance as BusinessLayer);
			}
		}

		private class FieldsDescriptor : CustomTypeDescriptor
		{
			private readonly BusinessLayer _Business;

			public FieldsDescriptor(ICustomTypeDescriptor parent, BusinessLayer business) : base(parent)
			{
				_Business = business;
			}

			public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection reflected = base.GetProperties(attributes);
				if (_Business == null)
					return reflected;
				PropertyDescriptorDictionary fields = _Business.PropertyDescriptors;
				return new PropertyDescriptorCollection(reflected.Cast<PropertyDescriptor>().Where(p => !fields.ContainsKey(p.Name)).Concat(fields.Values).ToArray());
			}

			public override PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(null);
			}
		}
	}
}

namespace MicroFour.StrataFrame.Collections
{
	public class RequiredFieldsCollection : List<string> { }

	public class BusinessLayerFieldEnumDictionary : Dictionary<string, Enum>
	{
		public BusinessLayerFieldEnumDictionary(int capacity) : base(capacity) { }
	}

	public class PropertyDescriptorDictionary : Dictionary<string, PropertyDescriptor>
	{
		public PropertyDescriptorDictionary(int capacity) : base(capacity) { }
	}
}

namespace MicroFour.StrataFrame.Security
{
	/// <summary>
	/// Stand-in for the security service: it only carries the answer, which starts at Grant.
	/// </summary>
	public enum PermissionAction { Grant, Deny }

	public class PermissionInfo
	{
		public PermissionAction Action { get; set; }
	}

	public abstract class CheckFieldSecurityEventArgsBase : EventArgs
	{
		protected CheckFieldSecurityEventArgsBase(string CustomField, string PermissionKey, PermissionInfo Perm)
		{
			this.CustomField = CustomField;
			this.PermissionKey = PermissionKey;
			Permission = Perm;
		}

		public string CustomField { get; private set; }
		public string PermissionKey { get; private set; }
		public PermissionInfo Permission { get; private set; }
	}

	public class CheckFieldSecurityEventArgs<T> : CheckFieldSecurityEventArgsBase
	{
		public CheckFieldSecurityEventArgs(Enum Field, string CustomField, string PermissionKey, PermissionInfo Perm) : base(CustomField, PermissionKey, Perm)
		{
			this.Field = (T)(object)Field;
		}

		public T Field { get; private set; }
	}
}
