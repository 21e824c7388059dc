// Imported by BathroomDoorHandle, BathroomScare and BathroomRugSlide; nothing in it is used.
namespace Miririo.Steel.Utilities
{
}
