/*
 * Finds property editor classes by reflection over loaded assemblies and keeps them in two lookup
 * tables keyed by a trimmed, lowercased editor name: one for plain editors and one for expanded
 * editors. CreatePropertyEditor builds instances from those tables, and AreEditorTypesEqual uses
 * them to compare editors by value type. PopulateEditorTypeDictionaries must run before either of
 * those, because both tables stay null until it does. Separately, it tracks which editor instance
 * serves each page property or control parameter for each purpose. The Build… methods seed those
 * maps, and the Add…, Get… and …Contains methods work only while the item belongs to the current
 * explorer page or control. The RegisterForNotification overloads bind a source's property to an
 * attached listener property so that a change in the source runs a callback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
   public static class PropertyEditorHelper
   {
      #region Property Editor Types
      /// <summary>
      /// Maps each editor key to a PropertyEditor type that is not an ExpandedPropertyEditor. It is
      /// null until PopulateEditorTypeDictionaries assigns it.
      /// </summary>
      private static IDictionary<string, Type> m_EditorTypes;
      /// <summary>
      /// Maps each editor key to an ExpandedPropertyEditor type. It is filled from the same scan as
      /// m_EditorTypes.
      /// </summary>
      private static IDictionary<string, Type> m_ExpandedEditorTypes;

    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static void PopulateEditorTypeDictionaries()
      {
         // New instances replace the old ones instead of clearing them, so calling this again
         // rebuilds both tables from the current set of loaded assemblies.
         m_EditorTypes = new Dictionary<string, Type>( );
       m_ExpandedEditorTypes = new Dictionary<string, Type>( );

         // Assemblies are scanned in the order AssemblyHelper returns them. Because a duplicate
         // key is only warned about, the first type registered for a key keeps it.
         foreach ( var asm in AssemblyHelper.GetLoadedAssemblies( "DataHubWebView" ) )
         {
            PopulateEditorTypesFromAssembly( asm );
         }
      }

    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      private static void PopulateEditorTypesFromAssembly( System.Reflection.Assembly asm )
      {
         // GetTypes throws if any type in the assembly cannot be loaded. Nothing here catches
         // that, so the exception ends the whole population pass.
         var types = asm.GetTypes( );

         foreach ( var tInfo in types )
         {
            // look for a PropertyEditorTypeAttribute tagged to this type.
            var attributes = tInfo.GetCustomAttributes( typeof( PropertyEditorTypeAttribute ), false );

            // Each attribute instance found registers its own key, so several keys may lead to the
            // same class.
            for ( var i = 0; i < attributes.Length; i++ )
            {
               // Keys are normalised the same way CreatePropertyEditor and AreEditorTypesEqual
               // normalise their arguments; for example, " TextBox " becomes "textbox". This makes
               // lookups ignore case and surrounding whitespace.
               var s = ( attributes[i] as PropertyEditorTypeAttribute ).EditorType.Trim( ).ToLower( );
               if ( String.IsNullOrEmpty( s ) )
               {
                  Trace.TraceWarning( String.Format( "EditorType can not be null or empty. Check PropertyEditorTypeAttribute in {0} class.", tInfo.Name ), true );
                  continue;
               }

               // The table depends on the class's base type. A null result means the attribute
               // sits on a class that is not an editor, which has already been logged, so the key
               // is skipped.
               var d = GetDictionary( tInfo );
               if ( d == null ) continue;

               // On a duplicate key the earlier type stays registered and the later one is dropped
               // with only a warning.
               if ( d.ContainsKey( s ) )
               {
                  Trace.TraceWarning( String.Format( "Dictionary already contains {0}.", s ), true );
               }
               else
               {
                  d.Add( s, tInfo );
               }
            }
         }
      }

    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static PropertyEditor CreatePropertyEditor( string editorType, bool isExpandedEditor = false )
      {
         // The same trim-and-lowercase step as registration, so "TextBox" finds the key "textbox".
         // A null editorType throws here.
         editorType = editorType.Trim( ).ToLower( );
         var selectedDict = isExpandedEditor ? m_ExpandedEditorTypes : m_EditorTypes;
         var dict = selectedDict;

         if ( dict.ContainsKey( editorType ) )
         {
        Trace.TraceVerbose( String.Format( "Creating PropertyEditor '{0}' (IsExpandedEditor={1}).", dict[editorType].Name, isExpandedEditor ), true );
            // Each call creates a fresh instance through the public parameterless constructor. A
            // registered type without one makes GetConstructor return null, and the Invoke call
            // then throws.
            return dict[editorType].GetConstructor( Type.EmptyTypes ).Invoke( null ) as PropertyEditor;
         }

         // An unknown key returns null instead of throwing, so callers must check the result.
         return null;
      }

    /// <summary>
    /// Returns the editor mapped for this page property and purpose. It returns null if the
    /// property's layout is not PropertyExplorerCurrentPage or the name was never seeded. Page
    /// entries are seeded with only Value and ValueExpanded, so asking for any other purpose makes
    /// the indexer throw KeyNotFoundException.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static PropertyEditor GetPropertyEditor( PageProperty pageProperty, PropertyEditorPurposes purpose )
      {
         // Find the dictionary entry for this property
         if ( PropertyExplorerCurrentPage == pageProperty.InterfaceLayoutParent && m_PagePropertyEditorsKeyedByPropertyName.ContainsKey( pageProperty.PropertyName ) )
         {
            var entry = m_PagePropertyEditorsKeyedByPropertyName[pageProperty.PropertyName];
            if ( entry != null )
            {
               return entry[purpose];
            }
        }                     
        
        return null;
      }

    /// <summary>
    /// Same lookup as the page overload, but for parameters. A null parameter or parent yields
    /// null, and a match requires the parameter's grandparent to be the current control. Parameter
    /// entries are seeded with six purposes, so each of those can be indexed.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static PropertyEditor GetPropertyEditor( Parameter parameter, PropertyEditorPurposes purpose )
      {
         if ( parameter != null && parameter.Parent != null
            && parameter.Parent.Parent == PropertyExplorerCurrentControl
            && m_PropertyEditorsKeyedByParameterName.ContainsKey( parameter.ParameterName ) )
         {
            var entry = m_PropertyEditorsKeyedByParameterName[parameter.ParameterName];
            if ( entry != null )
            {
               return entry[purpose];
            }
         }

         return null;
      }

    /// <summary>
    /// Treats two editors as equal when they resolve to the same value type. For example, "TextBox"
    /// and "Multiline" registered with the same PropertyEditorValueTypeAttribute value compare
    /// true. For the "enum" value type, the editor type classes must also match after normalising.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static bool AreEditorTypesEqual( string editorType1, string editorTypeClass1, string editorType2, string editorTypeClass2 )
      {
         // An empty name on either side returns false, including when both are empty.
         if ( String.IsNullOrEmpty( editorType1 ) || String.IsNullOrEmpty( editorType2 ) )
         {
            return false;
         }

         editorType1 = editorType1.Trim( ).ToLower( );
         // A null class becomes an empty string, so two enum editors that both lack a class
         // compare equal.
         editorTypeClass1 = editorTypeClass1 != null ? editorTypeClass1.Trim( ).ToLower( ) : String.Empty;
         editorType2 = editorType2.Trim( ).ToLower( );
         editorTypeClass2 = editorTypeClass2 != null ? editorTypeClass2.Trim( ).ToLower( ) : String.Empty;

         // Only the plain-editor table is consulted, so a key that exists only among expanded
         // editors always gives false.
         var dict = m_EditorTypes;
         if ( !dict.ContainsKey( editorType1 ) || !dict.ContainsKey( editorType2 ) )
         {
            return false;
         }

         // the value type defaults to the editor type when no PropertyEditorValueTypeAttribute is present
         string valueType1 = null;
         // Only the first value-type attribute counts.
         var attributes1 = dict[editorType1].GetCustomAttributes( typeof( PropertyEditorValueTypeAttribute ), false );
         if ( attributes1 != null && attributes1.Length > 0 )
         {
            valueType1 = ( attributes1[0] as PropertyEditorValueTypeAttribute ).ValueType;
         }
         else
         {
            // With no attribute, the normalised key stands in as the value type. An editor keyed
            // "enum" therefore reaches the class comparison below.
            valueType1 = editorType1;
         }

         string valueType2 = null;
         var attributes2 = dict[editorType2].GetCustomAttributes( typeof( PropertyEditorValueTypeAttribute ), false );
         if ( attributes2 != null && attributes2.Length > 0 )
         {
            valueType2 = ( attributes2[0] as PropertyEditorValueTypeAttribute ).ValueType;
         }
         else
         {
            valueType2 = editorType2;
         }

         // This compares attribute strings exactly and is case-sensitive, unlike the keys, which
         // were lowercased. Values "String" and "string" do not match.
         if ( valueType1 == null || valueType2 == null || valueType1 != valueType2 )
         {
            return false;
         }

         // Only the exact lowercase value "enum" triggers the class check. For example, ("Enum", "
         // Color") against ("enum", "color") passes because both classes normalise to "color".
         if ( valueType1 == "enum" )
         {
            return editorTypeClass1 == editorTypeClass2;
         }

         return true;
      }

    /// <summary>
    /// ExpandedPropertyEditor is tested first, so a class assignable to both bases is filed under
    /// expanded editors. Any other class gets null back and an error is logged.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      private static IDictionary<string, Type> GetDictionary( Type tInfo )
      {
         if ( typeof( ExpandedPropertyEditor ).IsAssignableFrom( tInfo ) )
         {
            return m_ExpandedEditorTypes;
         }

         if ( typeof( PropertyEditor ).IsAssignableFrom( tInfo ) )
         {
            return m_EditorTypes;
         }

         Trace.TraceError( String.Format( "Unexpected attribute usage on type '{0}'. PropertyEditorTypeAttribute is only valid on PropertyEditor class.", tInfo.Name ), true );
         return null;
      }


      #endregion

      #region Tracking Per-Control Mapping of Parameters to PropertyEditors

      /// <summary>
      /// Setting this does not touch the page map. BuildMappingOfPagePropertiesToPropertyEditors
      /// tracks its own page separately, so callers must set both for the page Add/Get guards to
      /// pass.
      /// </summary>
      public static InterfaceLayout PropertyExplorerCurrentPage
      {
      [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        get { return m_PropertyExplorerCurrentPage; }
      [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        set
        {
        m_PropertyExplorerCurrentPage = value;
        }
      }

      public static EditableObjectConfig PropertyExplorerCurrentControl
      {
      [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        get { return m_PropertyExplorerCurrentControl; }
      [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        set
        {
        // Changing to a different control drops every parameter entry, and the map is not
        // reseeded, so BuildMappingOfParametersToPropertyEditors must run afterwards. Assigning
        // the same control keeps the map.
        if ( m_PropertyExplorerCurrentControl != value )
        {
        // Provide a quick and dirty release of references to support garbage collection
        m_PropertyEditorsKeyedByParameterName.Clear();
         }

         m_PropertyExplorerCurrentControl = value;
      }
      }

    /// <summary>
    /// Resets all per-page and per-control state. The field is assigned directly to skip the
    /// setter's clear, because the Build…(null) calls below empty both maps and reset their tracked
    /// page and control anyway.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static void ClearCachedReferences( )
      {
         m_PropertyExplorerCurrentControl = null;
         BuildMappingOfPagePropertiesToPropertyEditors( null );
         BuildMappingOfParametersToPropertyEditors( null );
         m_PropertyExplorerCurrentPage = null;
      }

      #endregion

      #region Update and Query Per-Page Mapping between InterfaceLayout Items and PropertyEditor types

    /// <summary>
    /// Seeds one empty entry per page property. A repeat call with the same page returns early, so
    /// editors already mapped for that page survive. Any other page, including null, discards them.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static void BuildMappingOfPagePropertiesToPropertyEditors( InterfaceLayout page )
      {
      if (m_PagePropertyMappingCurrentPage == page)
      {
      return;
      }
      
      m_PagePropertyMappingCurrentPage = page;
      
      // Provide a quick and dirty release of references to support garbage collection
      m_PagePropertyEditorsKeyedByPropertyName.Clear();
      // With a null page the map stays empty, and later Add calls log that the entry is missing.
      if (page == null)
      {
      return;
      }

      // Create a dictionary entry for each PageProperty in the page
      foreach (var pageProperty in page.GetPageProperties())
      {
      var entry = new Dictionary<PropertyEditorPurposes, PropertyEditor>();
      entry.Add(PropertyEditorPurposes.Value, null);
      entry.Add(PropertyEditorPurposes.ValueExpanded, null);
      // Dictionary.Add throws ArgumentException if two page properties share a name. The parameter
      // version warns instead.
      m_PagePropertyEditorsKeyedByPropertyName.Add(pageProperty.PropertyName, entry);
      }
      }

    /// <summary>
    /// Logs an error and returns false when the property's layout is not the current explorer page,
    /// even if a matching name is present.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static bool PagePropertyEditorMappingContains(PageProperty pageProperty )
      {
      if (PropertyExplorerCurrentPage != pageProperty.InterfaceLayoutParent)
      {
         Trace.TraceError( "PropertyExplorerCurrentPage does not match parent InterfaceLayout." );
         return false;
      }

        return m_PagePropertyEditorsKeyedByPropertyName.ContainsKey(pageProperty.PropertyName);
      }


    /// <summary>
    /// Stores an editor for a page property. The property's layout must be the current explorer
    /// page and its entry must already be seeded; otherwise an error is logged and nothing changes.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static void AddPagePropertyEditorMapping(PageProperty pageProperty,
      PropertyEditorPurposes purpose, PropertyEditor editor )
      {
      // Look up the entry for the PageProperty
      if (PropertyExplorerCurrentPage != pageProperty.InterfaceLayoutParent)
      {
         Trace.TraceError( "PropertyExplorerCurrentPage does not match parent InterfaceLayout." );
         return;
      }

      if (!m_PagePropertyEditorsKeyedByPropertyName.ContainsKey(pageProperty.PropertyName))
      {
         Trace.TraceError( String.Format( "{0} PropertyEditor dictionary entry missing for PageProperty '{1}'.", purpose.ToString( ), pageProperty.PropertyName ) );
         return;
      }

      var entry = m_PagePropertyEditorsKeyedByPropertyName[pageProperty.PropertyName];
      if (entry != null)
      {
      // Next Check the dictionary entry
      if (entry[purpose] != editor)
      {
      if (entry[purpose] != null)
      {
            Trace.TraceInformation( String.Format( "PageProperty '{0}' is already mapped to a different {1} PropertyEditor. Current editor: '{2}'; new editor: '{3}'.", pageProperty.PropertyName, purpose.ToString( ), entry[purpose].GetType( ).Name, editor.GetType( ).Name ) );
      }
      else
      {
            Trace.TraceVerbose( String.Format( "Mapping PageProperty '{0}' to {1} PropertyEditor '{2}'.", pageProperty.PropertyName, purpose.ToString( ), editor.GetType( ).Name ) );
      }

      // The replaced editor is no longer referenced from this map.
      entry[purpose] = editor;
      }
      else
      {
            Trace.TraceInformation( String.Format( "PageProperty '{0}' already mapped to {1} PropertyEditor '{2}'.", pageProperty.PropertyName, purpose.ToString( ), editor.GetType( ).Name ) );
         }
      }
      }

      #endregion

      #region Update and Query Per-EC Mapping between Parameters and PropertyEditor types

    /// <summary>
    /// Always clears and rebuilds, even for the same control, so every mapped editor is discarded;
    /// this differs from the page version. It sets the field directly and does not clear a second
    /// time through the property setter.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static void BuildMappingOfParametersToPropertyEditors( EditableObjectConfig ec )
      {
            // Provide a quick and dirty release of references to support garbage collection
      m_PropertyEditorsKeyedByParameterName.Clear();
      m_PropertyExplorerCurrentControl = ec;
      if (ec == null)
      {
      return;
      }
      
      // Create a dictionary entry for each parameter in the EC
      foreach (var param in ec.GetAllParameters())
      {
      // On a duplicate parameter name the first parameter keeps the entry and a warning names the
      // config file.
      if ( m_PropertyEditorsKeyedByParameterName.ContainsKey( param.ParameterName ) )
      {
		    Trace.TraceWarning( String.Format( "Duplicate ParameterName '{0}' in ConfigFile '{1}'.", param.ParameterName, ec.ConfigFileName ) );
         }
         else
         {
         // These six purposes are the only keys that Get, Add and Clear can index for a parameter
         // without throwing.
         var entry = new Dictionary<PropertyEditorPurposes, PropertyEditor>();
        entry.Add(PropertyEditorPurposes.Value, null);
        entry.Add(PropertyEditorPurposes.ValueExpanded, null);
        entry.Add(PropertyEditorPurposes.BindingType, null);
        entry.Add(PropertyEditorPurposes.PointBindingExpression, null);
        entry.Add(PropertyEditorPurposes.SimpleBindingExpression, null);
        entry.Add(PropertyEditorPurposes.ScriptBindingExpression, null);
        m_PropertyEditorsKeyedByParameterName.Add(param.ParameterName, entry);
         }
      }
      }

    /// <summary>
    /// Guarded like the page version: if the parameter's grandparent is not the current control, it
    /// logs and returns false.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static bool ParameterPropertyEditorMappingContains( Parameter parameter )
      {
    	 if ( PropertyExplorerCurrentControl != parameter.Parent.Parent )
    	 {
         Trace.TraceError( "PropertyExplorerCurrentControl does not match parent EC." );
         return false;
         }

        return m_PropertyEditorsKeyedByParameterName.ContainsKey(parameter.ParameterName);
      }

    /// <summary>
    /// Checks only the name and skips the current-control check, so it answers for whichever
    /// control the map was last built for.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static bool ParameterPropertyEditorMappingContains( string parameterName )
      {
    	return m_PropertyEditorsKeyedByParameterName.ContainsKey( parameterName );
      }
      
    /// <summary>
    /// Goes through the same guards as Add, so clearing is ignored, with an error logged, for a
    /// parameter outside the current control.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static void ClearParameterPropertyEditorMapping( Parameter parameter,
      PropertyEditorPurposes purpose )
      {
      AddParameterPropertyEditorMapping( parameter, purpose, null );
      }
      
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static void AddParameterPropertyEditorMapping(Parameter parameter,
      PropertyEditorPurposes purpose, PropertyEditor editor )
      {
      // Look up the entry for the parameter name
      if (PropertyExplorerCurrentControl != parameter.Parent.Parent)
      {
         Trace.TraceError( "PropertyExplorerCurrentControl does not match parent EC." );
         return;
      }

      if (!m_PropertyEditorsKeyedByParameterName.ContainsKey(parameter.ParameterName))
      {
         Trace.TraceError( String.Format( "{0} PropertyEditor dictionary entry missing for Parameter '{1}'.", purpose.ToString( ), parameter.ParameterName ) );
         return;
      }

      var entry = m_PropertyEditorsKeyedByParameterName[parameter.ParameterName];
     if (entry != null)
     {
      // Next Check the dictionary entry
      if ( editor == null )
      {
       		Trace.TraceVerbose( String.Format( "Clearing Parameter '{0}' {1} PropertyEditor (was '{2}').", parameter.ParameterName, purpose.ToString( ), entry[purpose] == null ? "null" : entry[purpose].GetType( ).Name ) );
      entry[purpose] = null;
      }
      else if (entry[purpose] != editor)
      {
	      if ( entry[ purpose ] != null )
   	   {
   	   	Trace.TraceInformation( String.Format( "Parameter '{0}' is already mapped to a different {1} PropertyEditor. Current editor: '{2}'; new editor: '{3}'.", parameter.ParameterName, purpose.ToString( ), entry[purpose].GetType( ).Name, editor.GetType( ).Name ) );
      	}
       	else
       	{
       		Trace.TraceVerbose( String.Format( "Mapping Parameter '{0}' to {1} PropertyEditor '{2}'.", parameter.ParameterName, purpose.ToString( ), editor.GetType( ).Name ) );
      	}
      entry[purpose] = editor;
      }
      else
      {
      	Trace.TraceInformation( String.Format( "Parameter '{0}' already mapped to {1} PropertyEditor '{2}'.", parameter.ParameterName, purpose.ToString( ), editor.GetType( ).Name ) );
      }
      }
      }

   	#endregion
   	
    /// <summary>
    /// Each call registers a new attached property named "APListener_" plus propertyName, owned by
    /// PropertyEditorHelper. WPF rejects a second registration of the same name and owner, so each
    /// name works only once per process; for example, "CanUngroup" is already taken by the static
    /// field below.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static void RegisterForNotification(string propertyName,
      DependencyObject source, PropertyChangedCallback callback )
      {
      // The callback runs whenever the attached property's value changes, which is whenever the
      // bound source property changes.
      var propertyInfo = DependencyProperty.RegisterAttached( "APListener_" + propertyName, typeof( object ), typeof( PropertyEditorHelper ), new PropertyMetadata( callback ) );
      // The binding reads propertyName from source itself, and SetBinding attaches the result to
      // that same object, so the object listens to its own property.
      var aBinding = new Binding( propertyName ) { Source = source };

      BindingOperations.SetBinding( source, propertyInfo, aBinding );
      }

    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
      public static void RegisterForNotification(string propertyName, DependencyObject source )
      {
	   // Maps a fixed set of names to listener properties registered once at type initialisation,
	   // so unlike the other overload this one can be called repeatedly for the same name.
	   DependencyProperty propertyInfo = null;
       Binding aBinding;

       switch(propertyName)
       {
      case "CanUngroup":
       propertyInfo = AttachedPropertyListener_CanUngroupProperty;
       aBinding = new Binding( propertyName ) { Source = source };
         break;
      case "CanSelectChild":
       propertyInfo = AttachedPropertyListener_CanSelectChildProperty;
       aBinding = new Binding( propertyName ) { Source = source };
         break;
      case "CanAddChild":
       propertyInfo = AttachedPropertyListener_CanAddChildProperty;
       aBinding = new Binding( propertyName ) { Source = source };
         break;
      case "CanRemoveChild":
       propertyInfo = AttachedPropertyListener_CanRemoveChildProperty;
       aBinding = new Binding( propertyName ) { Source = source };
         break;
      case "SelectedChildName":
       propertyInfo = AttachedPropertyListener_SelectedChildNameProperty;
       aBinding = new Binding( propertyName ) { Source = source };
         break;
      case "SelectSelectedChild":
       propertyInfo = AttachedPropertyListener_SelectSelectedChildProperty;
       aBinding = new Binding( propertyName ) { Source = source };
         break;
      case "RemoveSelectedChild":
       propertyInfo = AttachedPropertyListener_RemoveSelectedChildProperty;
       aBinding = new Binding( propertyName ) { Source = source };
         break;
      case "SizeAndPositionAreLocked":
       propertyInfo = AttachedPropertyListener_SizeAndPositionAreLockedProperty;
       aBinding = new Binding( propertyName ) { Source = source };
         break;
      default:
         // Any name outside the switch throws, and no binding is made.
         throw new Exception( String.Format( "Unexpected propertyName '{0}' -- listener for AttachedProperty not registered.", propertyName ) );
        }

      // Each case builds the same kind of binding, so only the target property and its callback
      // differ between names.
      BindingOperations.SetBinding( source, propertyInfo, aBinding );
      }

      #region New Page Editor API

      /// <summary>
      /// These static listeners are registered when the type is initialised. Each forwards changes
      /// to a matching static EditCanvas handler, and the RegisterForNotification switch binds them
      /// by name.
      /// </summary>
      public static readonly DependencyProperty AttachedPropertyListener_CanUngroupProperty = DependencyProperty.RegisterAttached( "APListener_CanUngroup", typeof( object ), typeof( PropertyEditorHelper ), new PropertyMetadata( new PropertyChangedCallback( EditCanvas.ContainerCanUngroup_Changed ) ) );
      public static readonly DependencyProperty AttachedPropertyListener_CanSelectChildProperty = DependencyProperty.RegisterAttached( "APListener_CanSelectChild", typeof( object ), typeof( PropertyEditorHelper ), new PropertyMetadata( new PropertyChangedCallback( EditCanvas.ContainerCanSelectChild_Changed ) ) );
      public static readonly DependencyProperty AttachedPropertyListener_CanAddChildProperty = DependencyProperty.RegisterAttached( "APListener_CanAddChild", typeof( object ), typeof( PropertyEditorHelper ), new PropertyMetadata( new PropertyChangedCallback( EditCanvas.ContainerCanAddChild_Changed ) ) );
      public static readonly DependencyProperty AttachedPropertyListener_CanRemoveChildProperty = DependencyProperty.RegisterAttached( "APListener_CanRemoveChild", typeof( object ), typeof( PropertyEditorHelper ), new PropertyMetadata( new PropertyChangedCallback( EditCanvas.ContainerCanRemoveChild_Changed ) ) );
      public static readonly DependencyProperty AttachedPropertyListener_SelectedChildNameProperty = DependencyProperty.RegisterAttached( "APListener_SelectedChildName", typeof( object ), typeof( PropertyEditorHelper ), new PropertyMetadata( new PropertyChangedCallback( EditCanvas.ContainerSelectedChildName_Changed ) ) );
      public static readonly DependencyProperty AttachedPropertyListener_SelectSelectedChildProperty = DependencyProperty.RegisterAttached( "APListener_SelectSelectedChild", typeof( object ), typeof( PropertyEditorHelper ), new PropertyMetadata( new PropertyChangedCallback( EditCanvas.ContainerSelectedChildName_SelectRequested ) ) );
      public static readonly DependencyProperty AttachedPropertyListener_RemoveSelectedChildProperty = DependencyProperty.RegisterAttached( "APListener_RemoveSelectedChild", typeof( object ), typeof( PropertyEditorHelper ), new PropertyMetadata( new PropertyChangedCallback( EditCanvas.ContainerSelectedChildName_RemoveRequested ) ) );
      public static readonly DependencyProperty AttachedPropertyListener_SizeAndPositionAreLockedProperty = DependencyProperty.RegisterAttached( "APListener_SizeAndPositionAreLocked", typeof( object ), typeof( PropertyEditorHelper ), new PropertyMetadata( new PropertyChangedCallback( EditCanvas.ElementSizeAndPositionAreLocked_Changed ) ) );

      private static InterfaceLayout m_PropertyExplorerCurrentPage;
      /// <summary>
      /// The page the page-property map was last built for. It is kept apart from
      /// m_PropertyExplorerCurrentPage so that rebuilding for the same page can be skipped.
      /// </summary>
      private static InterfaceLayout m_PagePropertyMappingCurrentPage;
      private static EditableObjectConfig m_PropertyExplorerCurrentControl;
      public static IList<string> ListOfImages;
      public static IList<string> ListOfPages;
      public static IList<string> ListOfMedia;
      public static IList<string> ListOfSymbols;
      public static InterfaceLayout CurrentPage;
      /// <summary>
      /// Outer key: property name. Inner map: purpose to editor, where null marks a seeded slot
      /// with no editor assigned yet.
      /// </summary>
      private static IDictionary<string, IDictionary<PropertyEditorPurposes, PropertyEditor>> m_PagePropertyEditorsKeyedByPropertyName = new Dictionary<string, IDictionary<PropertyEditorPurposes, PropertyEditor>>( );
      /// <summary>
      /// Outer key: parameter name within the current control. Inner map: purpose to editor, seeded
      /// with six null slots per parameter.
      /// </summary>
      private static IDictionary<string, IDictionary<PropertyEditorPurposes, PropertyEditor>> m_PropertyEditorsKeyedByParameterName = new Dictionary<string, IDictionary<PropertyEditorPurposes, PropertyEditor>>( );
      #endregion
   }
}
