// - - - - - - - - - -
// Namespace Definition
// - - - - - - - - - -

namespace CALRIRIX.GeneralFunctionLibrary.Interfaces
{
    // - - - - - -
    // Interfaces
    // - - - - - -
    #region IDealTicket

    /// <summary>
    /// The contract that all Deal Tickets must follow. Defines a number of setters
    /// that grant access to the appropriate option settings of the Deal Tickets.
    /// </summary>
    public interface IDealTicket
    {
        // Is every trade confirmed in the DealTicket
        bool GlobalDisableConfirms { set; }
        
        // Is every order a consideration order in the DealTicket
        bool GlobalConsiderationOrders { set; }
        
        // The user account for the Deal Ticket
        string DefaultAccount { set; }
    }
    #endregion IDealTicket
}
