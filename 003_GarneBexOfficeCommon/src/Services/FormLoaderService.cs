/*
 * Declares InvokeClose, a delegate type taking no arguments and returning nothing.
 */
namespace GarneBex.OfficeCommon.Services;

public delegate void InvokeClose();
