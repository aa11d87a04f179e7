/*
 * Carries a CDE project: name, description, slogan, avatar and navigation URLs, total size, XData,
 * state, a list of tokens from eleven numbered kinds, structure paths and a tree version.
 */
using RentaRo.Api.Support;
using System.Collections.Generic;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Net.Models
{
	public class CDEProjectRestModel
	{
		// SHARED PROPERTIES
		public int Oid { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string Slogan { get; set; }
		public string AvatarUrl { get; set; }

		public string GoToUrl { get; set; }

		/// <summary>
		/// The four flags IsTemplate, IsArchive, IsPublished and IsPublic all start false.
		/// </summary>
		public bool IsTemplate { get; set; } = false;

		public bool IsArchive { get; set; } = false;

		public long TotalSize { get; set; }

		public string XData { get; set; }
		public Support.Support.eState State { get; set; }

		/// <summary>
		/// Left null until assigned, so callers must check it before iterating.
		/// </summary>
		public List<EToken> Token { get; set; }
		public enum EToken
		{
			CDE = 0,
			CDU = 1,
			ACTIVITY = 2,
			MODEL_ORT = 3,
			TOR = 4,
			CONTAINER_PIANO_DI_SICUREZZA = 5,
			CONTAINER_MICROCLIMA = 6,
			TEMPLATE_PIANO_DI_SICUREZZA = 7,
			TEMPLATE_MICROCLIMA = 8,
			PIANO_DI_SICUREZZA = 9,
			MICROCLIMA = 10
		}

		public string Structure { get; set; }

		public string PathStructure { get; set; }

		public bool IsPublished { get; set; } = false;

		public int TreeVersion { get; set; }

		public bool IsPublic { get; set; } = false;


		public string UrlHome { get; set; }

	}
}
