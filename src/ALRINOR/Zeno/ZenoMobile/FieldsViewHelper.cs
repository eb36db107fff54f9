/*
 * Declares the contracts shared by field and import views. These are the kinds of automatic field
 * and the export formats, plus a controller that loads map layers from a file path while reporting
 * progress through a transaction, using a settable spatial reference and datum transformation. It
 * also declares that controller's load-error event and a view model that saves an automatic-field
 * setting as a field.
 */
namespace ALRINOR.Zeno.ZenoMobile
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using ALRINOR.Zeno.GeoDatabase;
    using ALRINOR.Zeno.Framework;

    public enum AutoFieldUiType
    {
        Accuracy = 0,
        AutoNumber,
        ModificationDate,
        CreationDate,
        ShapeArea,
        ShapeLength,
        ShapePerimeter,
        Offset,
    }

    public enum ExportFormat
    {
        ShapeFile = 0,
        Ascii = 1,
    }

    public interface ILayerFileImportController
    {
        List<Map.ILayer> LoadLayers(string filePath, IProgressTransaction progressTransaction);

        Zeno.SpatialReferences.ISpatialReference SpatialReference { get; set; }

        Zeno.SpatialReferences.IDatumTransformation Transformation { get; set; }
    }

    public interface ILayerFileImportControllerEvents
    {
        event LayerFileImportControllerEvents.OnLoadLayerErrorHandler OnLoadLayerError;
    }

    public interface IAutoFieldViewModel
    {
        AutoFieldUiType Type { get;  }

        AppCore.OkCancelMenubarViewModel OkCancelMenubarViewModel { get; }

        IField Save();

        bool IsSupported(alrinorFieldType field);
    }
}
