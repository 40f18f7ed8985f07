// Stand-in for the Highbrow library, whose namespaces BricklayerBehavior names; nothing of it is used.
namespace Highbrow { }
namespace Highbrow.Gui { }
