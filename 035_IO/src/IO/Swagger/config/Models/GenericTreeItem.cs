/*
 * Describes one node of a tree: its path, display text, node class, selection, expansion and leaf
 * or branch flags, plus links up to Parent and down to Children. As with the sibling models, it is
 * built either by a deserializer or by the nested builder, and With reloads a builder from an
 * existing instance. ToString is written by hand so that it prints the links as short values
 * instead of whole nodes. Equality is by reference.
 */
using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
  public sealed class GenericTreeItem : IEquatable<GenericTreeItem>
  {
    public string FullPath { get; set; }
    public string DisplayName { get; set; }
    public string NodeClass { get; set; }
    /// <summary>
    /// These flags are independent nullable values; nothing in this class keeps IsLeaf and IsBranch
    /// opposite or derives ChildIsSelected from the children.
    /// </summary>
    public bool? IsSelected { get; set; }
    public bool? ChildIsSelected { get; set; }
    public bool? IsExpanded { get; set; }
    public bool? IsLeaf { get; set; }
    public bool? IsBranch { get; set; }
    /// <summary>
    /// Parent and Children are separate references, and setting one does not update the other, so
    /// each side of a link has to be set on its own.
    /// </summary>
    public GenericTreeItem Parent { get; set; }
    public List<GenericTreeItem> Children { get; set; }

    [Obsolete]
    public GenericTreeItem() { } // For Json Deserializer

    private GenericTreeItem(string FullPath, string DisplayName, string NodeClass, bool? IsSelected, bool? ChildIsSelected, bool? IsExpanded, bool? IsLeaf, bool? IsBranch, GenericTreeItem Parent, List<GenericTreeItem> Children)
    {
      this.FullPath = FullPath;
      this.DisplayName = DisplayName;
      this.NodeClass = NodeClass;
      this.IsSelected = IsSelected;
      this.ChildIsSelected = ChildIsSelected;
      this.IsExpanded = IsExpanded;
      this.IsLeaf = IsLeaf;
      this.IsBranch = IsBranch;
      this.Parent = Parent;
      this.Children = Children;
    }

    public static GenericTreeItemBuilder Builder()
    {
      return new GenericTreeItemBuilder();
    }

    public GenericTreeItemBuilder With()
    {
      // The copied builder keeps the same Parent object and the same Children list, so a node
      // built from it shares those links with this one.
      return Builder().FullPath(FullPath).DisplayName(DisplayName).NodeClass(NodeClass).IsSelected(IsSelected).ChildIsSelected(ChildIsSelected).IsExpanded(IsExpanded).IsLeaf(IsLeaf).IsBranch(IsBranch).Parent(Parent).Children(Children);
    }

    public override string ToString()
    {
      // Printing only Parent.FullPath and Children.Count keeps a node and a parent that lists it
      // as a child from formatting each other in an endless loop. For a node with no parent, three
      // children and IsSelected null, the text contains "IsSelected=, " and ends "Parent=null,
      // Children=3}", because string.Format prints a null argument as empty. The doubled braces
      // print literal braces.
      return string.Format("GenericTreeItem{{FullPath={0}, DisplayName={1}, NodeClass={2}, IsSelected={3}, ChildIsSelected={4}, IsExpanded={5}, IsLeaf={6}, IsBranch={7}, Parent={8}, Children={9}}}",
        FullPath, DisplayName, NodeClass, IsSelected, ChildIsSelected, IsExpanded, IsLeaf, IsBranch,
        Parent == null ? "null" : Parent.FullPath, Children == null ? "null" : Children.Count.ToString());
    }

    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    public bool Equals(GenericTreeItem other)
    {
      return this.Equals((object)other);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public static bool operator ==(GenericTreeItem left, GenericTreeItem right)
    {
      return Object.Equals(left, right);
    }

    public static bool operator !=(GenericTreeItem left, GenericTreeItem right)
    {
      return !Object.Equals(left, right);
    }

    public sealed class GenericTreeItemBuilder
    {
      private string _FullPath;
      private string _DisplayName;
      private string _NodeClass;
      private bool? _IsSelected;
      private bool? _ChildIsSelected;
      private bool? _IsExpanded;
      private bool? _IsLeaf;
      private bool? _IsBranch;
      private GenericTreeItem _Parent;
      private List<GenericTreeItem> _Children;

      internal GenericTreeItemBuilder()
      {
        SetupDefaults();
      }

      private void SetupDefaults()
      {
      }

      public GenericTreeItemBuilder FullPath(string value)
      {
        _FullPath = value;
        return this;
      }

      public GenericTreeItemBuilder DisplayName(string value)
      {
        _DisplayName = value;
        return this;
      }

      public GenericTreeItemBuilder NodeClass(string value)
      {
        _NodeClass = value;
        return this;
      }

      public GenericTreeItemBuilder IsSelected(bool? value)
      {
        _IsSelected = value;
        return this;
      }

      public GenericTreeItemBuilder ChildIsSelected(bool? value)
      {
        _ChildIsSelected = value;
        return this;
      }

      public GenericTreeItemBuilder IsExpanded(bool? value)
      {
        _IsExpanded = value;
        return this;
      }

      public GenericTreeItemBuilder IsLeaf(bool? value)
      {
        _IsLeaf = value;
        return this;
      }

      public GenericTreeItemBuilder IsBranch(bool? value)
      {
        _IsBranch = value;
        return this;
      }

      public GenericTreeItemBuilder Parent(GenericTreeItem value)
      {
        _Parent = value;
        return this;
      }

      public GenericTreeItemBuilder Children(List<GenericTreeItem> value)
      {
        _Children = value;
        return this;
      }

      public GenericTreeItem Build()
      {
        Validate();

        // Validate does nothing, so a node builds even with no FullPath, and every field left
        // unset stays null.
        return new GenericTreeItem(_FullPath, _DisplayName, _NodeClass, _IsSelected, _ChildIsSelected, _IsExpanded, _IsLeaf, _IsBranch, _Parent, _Children);
      }
      
      private void Validate()
      {
      }
    }
  }
}
