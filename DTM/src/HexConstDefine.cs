/*
 * Declares delegate types for callbacks that pass integers, integer lists, strings, flags, log
 * entries and raw byte buffers between components, or that return a bool check. It also declares
 * an enum of core register identifiers, numbered implicitly from 0 in declaration order and ending
 * with a count member.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace DTM
{
#region delegate 
    /// <summary>
    /// UIInt and UrtUIInt share the signature void(int) but are separate types. A method group
    /// converts to either, but an instance of one cannot be assigned to a variable of the other
    /// without wrapping. The same holds for the void, string and bool pairs below.
    /// </summary>
    public delegate void UIInt(int info);
    public delegate void UIInt32List(List<int> listInfo);
    public delegate void UIString(String info);
    public delegate void UIVoid();
    /// <summary>
    /// len travels as its own argument, and nothing here ties it to pData.Length.
    /// </summary>
    public delegate void ProtocolDelegate(byte[] pData, int len);
    /// <summary>
    /// If several methods are combined into one UICheck or UrtUICheck instance, invoking it returns
    /// only the last method's result.
    /// </summary>
    public delegate bool UICheck();
    public delegate void UrtUIVoid();

    public delegate void UrtUILog(cDisplayInfo info);

    public delegate void UrtUIInt(int info);
    public delegate void UrtUIString(string info);
    public delegate bool UrtUICheck();
    public delegate void UrtUIBool(bool bFlag);
    public delegate void MsgUpdateUI();
    public delegate void MessageBoxShow(string msg);

    public delegate void MsgLogPRo();
#endregion

    public enum JLINKARM_CM4_REG
    {
        /// <summary>
        /// Values follow declaration order: R0 is 0, R15 is 15, XPSR is 16, MSP is 17, FPS0 is 33,
        /// FPS31 is 64 and DWT_CYCCNT is 65.
        /// </summary>
        JLINKARM_CM4_REG_R0 = 0,
        JLINKARM_CM4_REG_R1,
        JLINKARM_CM4_REG_R2,
        JLINKARM_CM4_REG_R3,
        JLINKARM_CM4_REG_R4,
        JLINKARM_CM4_REG_R5,
        JLINKARM_CM4_REG_R6,
        JLINKARM_CM4_REG_R7,
        JLINKARM_CM4_REG_R8,
        JLINKARM_CM4_REG_R9,
        JLINKARM_CM4_REG_R10,
        JLINKARM_CM4_REG_R11,
        JLINKARM_CM4_REG_R12,
        JLINKARM_CM4_REG_R13,
        JLINKARM_CM4_REG_R14,
        JLINKARM_CM4_REG_R15,
        JLINKARM_CM4_REG_XPSR,
        JLINKARM_CM4_REG_MSP,
        JLINKARM_CM4_REG_PSP,
        JLINKARM_CM4_REG_RAZ,
        JLINKARM_CM4_REG_CFBP,
        JLINKARM_CM4_REG_APSR,
        JLINKARM_CM4_REG_EPSR,
        JLINKARM_CM4_REG_IPSR,
        JLINKARM_CM4_REG_PRIMASK,
        JLINKARM_CM4_REG_BASEPRI,
        JLINKARM_CM4_REG_FAULTMASK,
        JLINKARM_CM4_REG_CONTROL,
        JLINKARM_CM4_REG_BASEPRI_MAX,
        JLINKARM_CM4_REG_IAPSR,
        JLINKARM_CM4_REG_EAPSR,
        JLINKARM_CM4_REG_IEPSR,
        JLINKARM_CM4_REG_FPSCR,
        JLINKARM_CM4_REG_FPS0,
        JLINKARM_CM4_REG_FPS1,
        JLINKARM_CM4_REG_FPS2,
        JLINKARM_CM4_REG_FPS3,
        JLINKARM_CM4_REG_FPS4,
        JLINKARM_CM4_REG_FPS5,
        JLINKARM_CM4_REG_FPS6,
        JLINKARM_CM4_REG_FPS7,
        JLINKARM_CM4_REG_FPS8,
        JLINKARM_CM4_REG_FPS9,
        JLINKARM_CM4_REG_FPS10,
        JLINKARM_CM4_REG_FPS11,
        JLINKARM_CM4_REG_FPS12,
        JLINKARM_CM4_REG_FPS13,
        JLINKARM_CM4_REG_FPS14,
        JLINKARM_CM4_REG_FPS15,
        JLINKARM_CM4_REG_FPS16,
        JLINKARM_CM4_REG_FPS17,
        JLINKARM_CM4_REG_FPS18,
        JLINKARM_CM4_REG_FPS19,
        JLINKARM_CM4_REG_FPS20,
        JLINKARM_CM4_REG_FPS21,
        JLINKARM_CM4_REG_FPS22,
        JLINKARM_CM4_REG_FPS23,
        JLINKARM_CM4_REG_FPS24,
        JLINKARM_CM4_REG_FPS25,
        JLINKARM_CM4_REG_FPS26,
        JLINKARM_CM4_REG_FPS27,
        JLINKARM_CM4_REG_FPS28,
        JLINKARM_CM4_REG_FPS29,
        JLINKARM_CM4_REG_FPS30,
        JLINKARM_CM4_REG_FPS31,
        JLINKARM_CM4_REG_DWT_CYCCNT,
        JLINKARM_CM4_REG_MSP_NS,
        JLINKARM_CM4_REG_PSP_NS,
        JLINKARM_CM4_REG_MSP_S,
        JLINKARM_CM4_REG_PSP_S,
        JLINKARM_CM4_REG_MSPLIM_S,
        JLINKARM_CM4_REG_PSPLIM_S,
        JLINKARM_CM4_REG_MSPLIM_NS,
        JLINKARM_CM4_REG_PSPLIM_NS,
        JLINKARM_CM4_REG_CFBP_S,
        JLINKARM_CM4_REG_CFBP_NS,
        JLINKARM_CM4_REG_PRIMASK_NS,
        JLINKARM_CM4_REG_BASEPRI_NS,
        JLINKARM_CM4_REG_FAULTMASK_NS,
        JLINKARM_CM4_REG_CONTROL_NS,
        JLINKARM_CM4_REG_BASEPRI_MAX_NS,
        JLINKARM_CM4_REG_PRIMASK_S,
        JLINKARM_CM4_REG_BASEPRI_S,
        JLINKARM_CM4_REG_FAULTMASK_S,
        JLINKARM_CM4_REG_CONTROL_S,
        JLINKARM_CM4_REG_BASEPRI_MAX_S,
        JLINKARM_CM4_REG_MSPLIM,
        JLINKARM_CM4_REG_PSPLIM,
        /// <summary>
        /// Equals 88, the number of members above it, because their values run from 0 to 87.
        /// Inserting or reordering any member shifts this count and every later value.
        /// </summary>
        JLINKARM_CM4_NUM_REGS
    };
}
