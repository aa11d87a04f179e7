using System;
using System.Collections.Generic;

namespace Norrimex.Class.JIG_Interactive
{
    public class PolylineEntityModel
    {
        // ID univoco della sessione o da DB
        public Guid Id { get; set; } = Guid.NewGuid();

        // Layer di appartenenza — corrisponde al nome layer AutoCAD/DB
        public string LayerName { get; set; } = "0";

        // Style model completo (colore + pattern logico)
        public PolylineStyleModel Style { get; set; } = new();

        // Lista ordinata dei punti — Order garantito consecutivo
        public List<PolylinePointModel> Points { get; set; } = new();

        public bool IsClosed { get; set; }

        // Timestamp di creazione — utile per audit e undo
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

        // Conteggio punti — calcolato, non persistito
        public int VertexCount => Points.Count;
    }
}
