/*
 * Carries a CDE folder inside a project: parent and project Oids, position, owner, state, child
 * flags and a type from seventeen numbered kinds.
 */
using RentaRo.Api.Support;
using System;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Net.Models
{
	public class CDEFolderRestModel
	{
		public enum EType
		{
			DEFAULT = 0,
			URBANISTICA = 1,
			CATASTO = 2,
			UTILITA = 3,
			CERTIFICATI = 4,
			ACTIVITY = 5,
			MAPS = 6,
			MODEL_ORT = 7,
			SMART_LINK = 8,
			CHANNEL = 9,
			CONFIGURATION = 10,
			CONNECTOR = 11,
			WHATSAPP = 12,
			OPENAI = 13,
			TOR_OPEN_AI_REPOSITORY = 14,
			FORM = 15,
			COLLECTION_DATA_FORM = 16
		}

		// SHARED PROPERTIES
		public int Oid { get; set; }
		public string Name { get; set; }
		public int ParentOid { get; set; }
		public int ProjectOid { get; set; }
		public int Position { get; set; }
		/// <summary>
		/// IsChilds, IsChildsFolder and IsChildsDoc are separate flags; the model does not derive
		/// one from the others.
		/// </summary>
		public bool IsChilds { get; set; }
		public bool IsChildsFolder { get; set; }
		public bool IsChildsDoc { get; set; }
		public string ProjectName { get; set; }
		public int OwnerId { get; set; }
		public string OwnerDenomination { get; set; }
		public Support.Support.eState State { get; set; }
		public EType  Type { get; set; }
	}
}
