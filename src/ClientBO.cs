using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Data;
using System.Collections.Generic;
using MicroFour.StrataFrame.Business;
using MicroFour.StrataFrame;
using MicroFour.StrataFrame.Data;
using MicroFour.StrataFrame.Configuration;
using MicroFour.StrataFrame.Security;
using MicroFour.StrataFrame.UI.Windows.Forms;
using MicroFour.StrataFrame.Collections;


namespace MetierSF
{
	/// <summary>
	/// Serializable relies on the protected serialization constructor, which passes info and
	/// context to the base class.
	/// </summary>
	[Serializable]
	public class ClientBO : BusinessLayer
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Initialize a new ClientBO.
		/// </summary>
		public ClientBO()
			
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Initialize a new ClientBO and register it with a Container.
		/// </summary>
		/// <param name="container"></param>
		public ClientBO(System.ComponentModel.IContainer container)
			
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Initialize a new ClientBO during serialization/deserialization.
		/// </summary>
		protected ClientBO (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
			
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		#region Component Designer generated code

		/// <summary>
		/// Dispose of any resources in use by this instance.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The owned components are released only on an explicit Dispose, not when disposing is
			// false.
			if ( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}

			// Clean up any base resources.
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// This method is required for Windows Forms Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.CheckRulesOnCurrentRow  += new BusinessLayer.CheckRulesOnCurrentRowEventHandler(this.ClientBO_CheckRulesOnCurrentRow);
			this.SetDefaultValues  += new BusinessLayer.SetDefaultValuesEventHandler(this.ClientBO_SetDefaultValues);
		}

		#endregion


        #region BusinessObject Implementation

        // Hide the Required Fields property - not used in OO class.
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override RequiredFieldsCollection RequiredFields
        {
            get { return base.RequiredFields; }
            set { base.RequiredFields = value; }
        }

        // Hide the Parent Relationship property - not used in OO class.
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override IBusinessParentRelationship ParentRelationship
        {
            get { return base.ParentRelationship; }
            set { base.ParentRelationship = value; }
        }

        protected override string AllFieldNames
        {
            get
            {
                // These names must match CreateTableSchema, _AllFieldsList and the dictionaries
                // below. A new field has to be added to every one of them, and to the enum and the
                // descriptors.
                return "[CodeClient],[Nom]";
            }
        }

        public override string Database
        {
            get { return "BaseAccesDirect"; }
        }

        public override string[] PrimaryKeyFields
        {
            get { return _PrimaryKeyFields; }
        }

        public override string TableName
        {
            get { return "Client"; }
        }

        public override string TableSchema
        {
            get { return "dbo"; }
        }

        protected override System.Data.DataColumn[] CreateTableSchema()
        {
            return new DataColumn[]
                                   {
                                       new DataColumn("CodeClient",typeof ( Int32 )),
                                        new DataColumn("Nom",typeof ( System.String )),
                                   };
        }

        protected void AddBrokenRule(ClientBOFieldNames Field, string ErrorMessage)
        {
            base.AddBrokenRule(Field, ErrorMessage);
        }

        protected void AddBrokenRule(string FieldName, string ErrorMessage)
        {
            base.AddBrokenRule(FieldName, ErrorMessage);
        }

        protected void AddBrokenRuleByKey(ClientBOFieldNames Field, string ErrorMessageKey)
        {
            base.AddBrokenRuleByKey(Field, ErrorMessageKey);
        }

        protected void AddBrokenRuleByKey(string FieldName, string ErrorMessageKey)
        {
            base.AddBrokenRuleByKey(FieldName, ErrorMessageKey);
        }
        #endregion        
        #region Static Readonly variables
        // Primary key fields collection for the object
        // Field<int> CodeClient is the current primary key represented in the array below
        private static string[] _PrimaryKeyFields = new string[] { "CodeClient" };
        public override List<string> AllFieldsList
        {
            get
            {
                return _AllFieldsList;
            }
        }

        public override Dictionary<string, DbType> FieldDbTypes
        {
            get
            {
                return _FieldDbTypes;
            }
        }
        public override BusinessLayerFieldEnumDictionary FieldEnums
        {
            get
            {
                return _FieldEnums;
            }
        }
        public override Dictionary<string, int> FieldLengths
        {
            get
            {
                return _FieldLengths;
            }
        }

        public override Dictionary<string, int> FieldNativeDbTypes
        {
            get
            {
                return _FieldNativeDbTypes;
            }
        }

        public override Dictionary<string, string> FieldPermissionKeys
        {
            get
            {
                return _FieldPermissionKeys;
            }
        }

        #region Field Properties
		[BusinessFieldDisplayInEditor()]
		[Description("CodeClient")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public Int32 CodeClient
		{
			get
			{
				// The unboxing cast requires a non-null Int32 in the row. A DBNull value throws
				// InvalidCastException.
				return (Int32)CurrentRow["CodeClient"];
			}
			set
			{
				CurrentRow["CodeClient"] = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		[Description("Nom")]
		[BusinessFieldDisplayInEditor()]
		public String Nom
		{
			get
			{
				// A DBNull value throws InvalidCastException here, so a row with a null Nom cannot
				// be read through this property.
				return (String)CurrentRow["Nom"];
			}
			set
			{
				CurrentRow["Nom"] = value;
			}
		}


        #endregion

        #region Field Names Enum - BusinessObj
        /// <summary>
        /// Contains all Field names as enumerators for easy access and 
        /// programmatic comparison, followed by the special value CUSTOM_FIELD.
        /// </summary>
        public enum ClientBOFieldNames
        {
			CodeClient,
			Nom,
			/// <summary>
			/// CUSTOM_FIELD stays last, after the real fields, and has no column or property.
			/// </summary>
			CUSTOM_FIELD
        };
        /// <summary>
        /// Returns the enumeration type for this business class
        /// </summary>
        public override Type GetFieldEnumType()
        {
            return typeof(ClientBOFieldNames);
        }
        #endregion

        #region Event CheckSecurity Handling

        /// <summary>
        /// Delegate used to check whether a particular field has the specified permission or not.
        /// </summary>
        public delegate void CheckFieldSecurityEventHandler(object sender, CheckFieldSecurityEventArgs<ClientBOFieldNames> e);

        protected override CheckFieldSecurityEventArgsBase CreateNewFieldSecurityEventArgs(System.Enum Field, string CustomField, string PermissionKey, PermissionInfo Perm)
        {
            // The arguments are typed to ClientBOFieldNames so that OnCheckFieldSecurity can cast
            // them back and raise the typed event.
            return new CheckFieldSecurityEventArgs<ClientBOFieldNames>(Field, CustomField, PermissionKey, Perm);
        }

        /// <summary>
        /// Use this event to check whether a particular field has the specified permission or not.
        /// </summary>
        public new event CheckFieldSecurityEventHandler CheckFieldSecurity;

        /// <summary>
        /// Use this event to check whether a particular field has the specified permission or not.
        /// </summary>
        protected override void OnCheckFieldSecurity(CheckFieldSecurityEventArgsBase e)
        {
            // The event is null when nothing has subscribed. The cast holds because
            // CreateNewFieldSecurityEventArgs builds the arguments with this enum type.
            if (CheckFieldSecurity != null)
                CheckFieldSecurity(this, (CheckFieldSecurityEventArgs<ClientBOFieldNames>)e);
        }
        #endregion        
        #endregion
        #region Interned String Variables

        // Dictionary of all database type fields as System.Data.DbType's
        private static Dictionary<string, System.Data.DbType> _FieldDbTypes = new Dictionary<string,System.Data.DbType>(2) { { "CodeClient", System.Data.DbType.Int32 }, { "Nom", System.Data.DbType.StringFixedLength } };

        /// <summary>
        /// This map has one entry more than the others because it also maps CUSTOM_FIELD.
        /// </summary>
        private static BusinessLayerFieldEnumDictionary _FieldEnums = new BusinessLayerFieldEnumDictionary(3) { { "CodeClient", ClientBOFieldNames.CodeClient }, { "Nom", ClientBOFieldNames.Nom }, { "CUSTOM_FIELD", ClientBOFieldNames.CUSTOM_FIELD } };

        // Dictionary of all field lengths mapped into dictionary based on field name.
        private static Dictionary<string, int> _FieldLengths = new Dictionary<string, int>(2) { { "CodeClient", 0 }, { "Nom", 10 } };

        // Dictionary of all database native field types mapped by field name.
        private static Dictionary<string, int> _FieldNativeDbTypes = new Dictionary<string, int>(2) { { "CodeClient", 8 }, { "Nom", 10 } };

        // Dictionary of all field-level permission keys -- this sets and gets the specific PermissionKey strings for CheckFieldSecurity functions
        private static Dictionary<string, string> _FieldPermissionKeys = new Dictionary<string, string>(2);


        // a collection of all the field names.
        private static List<string> _AllFieldsList = new List<string>(2) { "CodeClient", "Nom" };


        #endregion
        #region Static Property Descriptors
		private class Field_CodeClient_Descriptor : FieldPropertyDescriptor
		{
            private System.Type _PropertyType = typeof(Int32);
            public Field_CodeClient_Descriptor() : base( "CodeClient")
			{}

            public override object GetValue(object component)
			{
				// The component must be a ClientBO, or the cast throws InvalidCastException.
				return ((ClientBO )component).CodeClient;
			}

            public override void SetValue(object component, object Value)
			{
				((ClientBO )component).CodeClient = (Int32 )Value;
			}

            public override System.Type PropertyType
			{
				get { return _PropertyType; }
			}

            public override System.Type ComponentType
			{
				// Both descriptors report the same static typeof(ClientBO).
				get { return ClientBO._ComponentType; }
			}
		}
		private class Field_Nom_Descriptor : FieldPropertyDescriptor
		{
            private System.Type _PropertyType = typeof(System.String);
            public Field_Nom_Descriptor() : base( "Nom")
			{}

            public override object GetValue(object component)
			{
				return ((ClientBO )component).Nom;
			}

            public override void SetValue(object component, object Value)
			{
				((ClientBO )component).Nom = (System.String )Value;
			}

            public override System.Type PropertyType
			{
				get { return _PropertyType; }
			}

            public override System.Type ComponentType
			{
				get { return ClientBO._ComponentType; }
			}
		}
        #endregion


        #region Anything that indirectly references the Components Container
        [NonSerialized]
        private static bool _AreCustomDescriptorsEvaluated = false;
        /// <summary>
        /// Reading this property has a side effect. The first read by any instance returns false
        /// and every later read returns true, because the flag is static and is set on each read.
        /// </summary>
        protected override bool AreCustomDescriptorsEvaluated
        {
            get
            {
                bool RetVal = _AreCustomDescriptorsEvaluated;
                _AreCustomDescriptorsEvaluated = true;
                return RetVal;
            }
        }

        /// <summary>
        /// Both descriptor instances are static and shared by every ClientBO. The capacity of 7
        /// only presizes the dictionary.
        /// </summary>
        private static PropertyDescriptorDictionary _PropertyDescriptors = new PropertyDescriptorDictionary(7) { 
				{ "CodeClient",  new  Field_CodeClient_Descriptor()}, 
				{"Nom", new Field_Nom_Descriptor() }
			};
        protected override PropertyDescriptorDictionary PropertyDescriptors
        {
            get
            {
                return _PropertyDescriptors;
            }
        }


        private static Type _ComponentType = typeof(ClientBO);
        #endregion

		public void RetournerTousClients()
		{
		   // There is no WHERE clause, so every row of the Client table is loaded into this
		   // object.
		   FillDataTable("SELECT CodeClient, Nom, CodePostal, Adresse FROM Client");
		}

		/// <summary>
		/// This handler is wired in InitializeComponent and adds no broken rules.
		/// </summary>
		private void ClientBO_CheckRulesOnCurrentRow(CheckRulesEventArgs e)
		{
		}

		/// <summary>
		/// This handler is wired in InitializeComponent and sets no default values.
		/// </summary>
		private void ClientBO_SetDefaultValues()
		{
		}
    
	}
}
