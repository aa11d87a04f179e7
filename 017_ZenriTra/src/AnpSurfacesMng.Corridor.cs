namespace ZenriTra
{
    internal partial class AnpSurfacesMng
    {
        //Corridoio e terreno con le scelte salvate sul profilo (colori, superficie esterna, confini del modello, loft)
        public bool DrawCorridorAndTerrain(AnpProfile cProfile)
        {
            AnpModel cModelCurve = null;
            if (cProfile.IncludeModelBorder)
                AnpModelMng.GetModelByHandle(cProfile.ModelHandleSurfaceBorder, out cModelCurve);
            return DrawCorridorAndTerrain(cProfile, cProfile.SurfaceProjColorIndex, cProfile.DrawSurfaceExt, cProfile.SurfaceExtColorIndex, true,
                cProfile.IncludeModelBorder && cModelCurve != null, cModelCurve, cProfile.IsCorridorSurfaceLoft);
        }
    }
}
