// skeleton
namespace Opc.Ua {
public interface INode { }
}
