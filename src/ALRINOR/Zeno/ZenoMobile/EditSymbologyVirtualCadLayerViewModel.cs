/*
 * Edits the symbol of a virtual sublayer of a CAD drawing layer. The second number in Index counts
 * past the real sublayers, so subtracting their count gives the position in the virtual layer
 * list. For example, "2,7" on a drawing with 5 real sublayers selects virtual layer 2. A clone of
 * its symbol is edited, and the workspace's supported symbols become the custom choices.
 */
using System;
using System.Collections.Generic;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using log4net;

namespace ALRINOR.Zeno.ZenoMobile
{
	public class EditSymbologyVirtualCadLayerViewModel : EditSymbologyBaseViewModel
	{
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public EditSymbologyVirtualCadLayerViewModel()
		{
		}
		
		public override void Initialize(IMvxBundle parameters)
		{
			base.Initialize(parameters);

			try 
			{
				string[] tokens = parameters.Data[PARAMETER_INDEX].Split(new char[] { ',' });
				int cadIndex = int.Parse(tokens[0]);
				int internalIndex = int.Parse(tokens[1]);

				this.Layer = this.ZenoApp.Map.GetLayer(cadIndex);
				ICadDrawingLayer cadDrawingLayer = (ICadDrawingLayer)this.Layer;
				// Virtual layers are numbered after the real sublayers, so this turns the shared
				// index into a position in the virtual list.
				internalIndex -= ((ICompositeLayer)cadDrawingLayer).NumLayers;
				var vl = LayerSettingsCadDrawingViewModel.GetVirtualLayers(cadDrawingLayer);
				this.Layer = vl[internalIndex];

				// The editor works on this clone until UpdateSymbolOnLayer assigns it to the
				// virtual layer.
				ISymbol sym = (ISymbol)((IClone)((IVirtualCadLayer)Layer).Symbol).Clone();
				
				this.TypedSymbol = GetTypedSymbol(sym);

				this.TypedSymbol.CustomSymbolSelectionValues = new List<ISymbol>();

				//get supported symbols for the shape type and fill into list
				IEnumSymbol Symbols = cadDrawingLayer.Workspace.GetSupportedSymbols(((IVirtualCadLayer)Layer).ShapeType);
				ISymbol Symbol = Symbols.Next();
				// Reads until the enumerator returns null; list order sets each symbol's
				// SymbolStyle index in the picker.
				while (Symbol != null)
				{
					this.TypedSymbol.CustomSymbolSelectionValues.Add(Symbol);
					Symbol = Symbols.Next();
				}

			}
			catch(Exception exc)
			{
				log.Error(exc);
			}
		}

		public override void UpdateSymbolOnLayer(ISymbol symbol)
		{
			try 
			{
				((IVirtualCadLayer)this.Layer).Symbol = symbol;
			}
			catch(Exception exc)
			{
				log.Error(exc);
			}
		}
	}
}
