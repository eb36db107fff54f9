/*
 * Edits the symbol of one sublayer of a CAD drawing layer. The Index parameter holds
 * "drawing,sublayer", for example "2,5" selects sublayer 5 of map layer 2. A clone of the sublayer
 * symbol is edited, the workspace's supported symbols for the shape type become the custom
 * choices, and UpdateSymbolOnLayer assigns the edited symbol to the sublayer.
 */
using System;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using log4net;

namespace ALRINOR.Zeno.ZenoMobile
{
	public class EditSymbologyCadLayerViewModel : EditSymbologyBaseViewModel
	{
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public EditSymbologyCadLayerViewModel() 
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
				ICompositeLayer compLayer = (ICompositeLayer)cadDrawingLayer;

				this.Layer = compLayer.GetLayer(internalIndex);

				// The editor works on this clone, and the sublayer changes only when
				// UpdateSymbolOnLayer assigns it.
				ISymbol sym = (ISymbol)((IClone)((ICadLayer)Layer).Symbol).Clone();
				
				this.TypedSymbol = GetTypedSymbol(sym);

				this.TypedSymbol.CustomSymbolSelectionValues = new List<ISymbol>();

				//get supported symbols for the shape type and fill into list
				IEnumSymbol Symbols = cadDrawingLayer.Workspace.GetSupportedSymbols(((ICadLayer)Layer).ShapeType);
				ISymbol Symbol = Symbols.Next();
				// The enumerator returns null at the end, so every supported symbol is added in
				// order; their indexes become the SymbolStyle values of the picker.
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
				((ICadLayer)this.Layer).Symbol = symbol;
			}
			catch(Exception exc)
			{
				log.Error(exc);
			}
		}
	}
}
